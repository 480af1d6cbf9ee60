/*
 * Stand-in for the native OculusMediaSurface library: the three functions that OblevanPlayer
 * imports. It keeps the surface size and event base it is given and hands back a surface handle;
 * nothing is drawn.
 */
static int s_width;
static int s_height;
static int s_eventBase;
static struct { void *texture; int width; int height; } s_surface;

void OVR_Media_Surface_Init(int width, int height)
{
    s_width = width;
    s_height = height;
}

void *OVR_Media_Surface(void *surfaceTexId, int surfaceWidth, int surfaceHeight)
{
    s_surface.texture = surfaceTexId;
    s_surface.width = surfaceWidth;
    s_surface.height = surfaceHeight;
    return &s_surface;
}

void OVR_Media_Surface_SetEventBase(int eventBase)
{
    s_eventBase = eventBase;
}
