/* {height, width} of every converted picture, in conversion order */
#ifndef PICTURE_ATTRIBUTE_H
#define PICTURE_ATTRIBUTE_H

const unsigned short PictureAttribute[][2] = {
    /* 1AutoCreate Code Begin */
    /* AutoCreate Code End */
};

#endif
