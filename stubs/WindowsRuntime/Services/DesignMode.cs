// Stand-in for the Windows Runtime, written for this project: whether the code runs inside a designer.
namespace Windows.ApplicationModel
{
    public static class DesignMode
    {
        /// <summary>False unless the host sets it (the setter is stand-in only, for a designer's part).</summary>
        public static bool DesignModeEnabled { get; set; }
    }
}
