/// <summary>
/// This namespace contains the UI-related classes of the game.
/// </summary>
//---------------------------------------------------------------------
namespace talvidor.UI
{
    /// <summary>
    /// A callback function that receives the selected choice and has no return value.
    /// </summary>
    //---------------------------------------------------------------------
    public delegate void ChoiceProcessorDelegate(int choice);

    //---------------------------------------------------------------------
    public delegate bool KeyboadInputCheckDelegate(char c);

    /// <summary>
    /// Members take implicit values 0, 1, 2 in declaration order.
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// NONE is listed first, so it is 0, the default of any unset Language field or array
        /// element.
        /// </summary>
        NONE, ENGLISH, GERMAN
    }

}
