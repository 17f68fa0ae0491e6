/* Driver version, written by the build.
   Do not edit by hand. */
#define DRIVER_VERSION "1.0.0"
#define DRIVER_VENDOR "ZennoVex"
#define DRIVER_FOLDER "Drivers/SampleDriver" // under the IVI root
