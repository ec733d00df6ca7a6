using ImageLibWrapper;
namespace YAHomeWindows.Model
{
    /// <summary>
    /// Bundles one resize job: the source and destination files together with their image info and
    /// path data. The only constructor sets all four properties, so a ResizeImageItem cannot be
    /// created without them.
    /// </summary>
    public class ResizeImageItem
    {
        public AIP_ImageInfo ImageInfo { get; set; }
        public string SrcImageFile { get; set; }
        public string DstImageFile { get; set; }
        public ImagePathData ImagePathData { get; set; }

        public ResizeImageItem(AIP_ImageInfo imageInfo, string srcImageFile, string dstImageFile, ImagePathData imagePathData)
        {
            this.ImageInfo = imageInfo;
            this.SrcImageFile = srcImageFile;
            this.DstImageFile = dstImageFile;
            this.ImagePathData = imagePathData;
        }
    }
}
