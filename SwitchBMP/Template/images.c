/* images.c: x, y and address of every picture, in PicIndex.h order */
#include "images.h"
#include "PicIndex.h"

/* { x, y, address } */
const IMAGE_INFO ImageInfo[] =
{
};
