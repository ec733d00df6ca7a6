/*
 * Holds one print image id and shows it with a prefix in ToString.
 */
namespace YAHomeWindows.Model
{
    public class PrintImageIdItem
    {
        public string PrintImageId { get; set; }

        public override string ToString()
        {
            return "PrintImageId: " + this.PrintImageId;
        }
    }
}
