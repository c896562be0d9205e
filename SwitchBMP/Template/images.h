/*
 * images.h: the pictures of PicIndex.h.
 * Every picture gets one IMAGE_ID below and one IMAGE_INFO entry in
 * images.c, in PicIndex.h order, both made by the menu 单色屏坐标信息.
 */
#ifndef IMAGES_H
#define IMAGES_H

/* where a picture is drawn and where its data lies */
typedef struct
{
    unsigned short x;
    unsigned short y;
    unsigned long address;
} IMAGE_INFO;

/* one entry per IMAGE_ID */
extern const IMAGE_INFO ImageInfo[];

/*
 * The index of a picture in ImageInfo.
 * IMAGE_COUNT, the last one, is the number of pictures;
 * the entries before it are inserted in PicIndex.h order.
 */

/* picture index */
typedef enum
{
    IMAGE_COUNT
} IMAGE_ID;

#endif
