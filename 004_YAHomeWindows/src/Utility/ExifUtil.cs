/*
 * Maps an EXIF orientation value to the rotation the image library should apply.
 */
using ImageLibWrapper;

namespace YAHomeWindows.Utility
{
    public class ExifUtil
    {
        public static AIP_RotationType GetRotationType(uint orientation)
        {
            switch (orientation)
            {
                case 3:
                    return AIP_RotationType.AIP_ROTATION_TYPE_180;
                case 6:
                case 7:
                    return AIP_RotationType.AIP_ROTATION_TYPE_090;
                case 5:
                case 8:
                    return AIP_RotationType.AIP_ROTATION_TYPE_270;
            }
            // Any other value, including 1, 2 and 4, gets no rotation.
            return AIP_RotationType.AIP_ROTATION_TYPE_000;
        }
    }
}
