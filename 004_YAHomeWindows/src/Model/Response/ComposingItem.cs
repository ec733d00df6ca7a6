/*
 * Holds one key/value string pair from a composing response's Result list.
 */
namespace YAHomeWindows.Model.Response
{
    public class ComposingItem
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
