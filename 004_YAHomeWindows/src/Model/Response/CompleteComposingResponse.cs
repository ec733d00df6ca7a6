/*
 * Carries a completion flag plus a list of key/value composing items.
 */
namespace YAHomeWindows.Model.Response
{
    using System.Collections.Generic;

    public class CompleteComposingResponse
    {
        public bool Complete { get; set; }

        public List<ComposingItem> Result { get; set; }
    }
}
