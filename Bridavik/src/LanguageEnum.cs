using UnityEngine;															

public class LanguageEnum : MonoBehaviour
{
    /// <summary>
    /// Values follow declaration order, so inserting a member shifts every later number.
    /// </summary>
    public enum Languages
    {
        EN,     //0 English
        FR,     //1 French
        IT,     //2 Italian
        DE,     //3 German
        SP,     //4 Spanish Latin America
        PO,     //5 Spanish
	    PR,		//6 Portuguese (Portugal)
        BPR,    //7 Portuguese (Brazil)
        RU,     //8 Russian RU
        JA,     //9 Japanese
	    CH,     //10 Simplified Chinese
    }

    /// <summary>
    /// Explicit numbers keep each key's value fixed if members are reordered.
    /// </summary>
    public enum Keys
    {
        NO_CONNECTION = 0,
        LOW_BANDWIDTH = 1,
        LOST_CONNECTION = 2,
        UPDATE_REQUIRED = 3,
    }
}
