/*
 * Fills a 2D and a 3D text with the English string for MessageKey, first loading the language file
 * if no dictionary is loaded yet.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class MessagingUIText : MonoBehaviour
{
	// Use this for initialization
	IEnumerator Start () 
    {
        if ( Language.lang_dict == null )
        {
            WWW loadJson = new WWW( "File://" + Language.FileName );
            yield return loadJson;
            Language.LoadLang( loadJson.text );
        }
        
        // The enum member's name is the lookup key.
        string message = Language.GetString( MessageKey.ToString(), LanguageEnum.Languages.EN );
        text3D.text = message;
        text2D.text = message;
        yield return new WaitForEndOfFrame();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public LanguageEnum.Keys MessageKey;

    public Text text2D;
    public Text text3D;
}
