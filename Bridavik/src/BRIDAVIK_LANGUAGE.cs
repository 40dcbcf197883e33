/*
 * Holds one text entry's translations as one string field per language code, each bound by
 * Newtonsoft.Json to a JSON property of the same name. Any code missing from the JSON leaves its
 * field as an empty string.
 */
using UnityEngine;

[System.Serializable]
public class BRIDAVIK_LANGUAGE 
{

    /// <summary>
    /// Newtonsoft.Json can use this parameterless constructor to create each entry before it sets
    /// the fields from the JSON.
    /// </summary>
    public BRIDAVIK_LANGUAGE( )
    {
      
    }

    [Newtonsoft.Json.JsonProperty("EN")]
    public string EN = string.Empty;

    [Newtonsoft.Json.JsonProperty("FR")]
    public string FR = string.Empty;
    [Newtonsoft.Json.JsonProperty("IT")]
    public string IT = string.Empty;
    [Newtonsoft.Json.JsonProperty("DE")]
    public string DE = string.Empty;
    [Newtonsoft.Json.JsonProperty("SP")]
    public string SP = string.Empty;
    [Newtonsoft.Json.JsonProperty("PO")]
    public string PO = string.Empty;
    [Newtonsoft.Json.JsonProperty("PR")]
    public string PR = string.Empty;
    [Newtonsoft.Json.JsonProperty("BPR")]
    public string BPR = string.Empty;
    [Newtonsoft.Json.JsonProperty("RU")]
    public string RU = string.Empty;
    [Newtonsoft.Json.JsonProperty("JA")]
    public string JA = string.Empty;
    [Newtonsoft.Json.JsonProperty("CH")]
    public string CH = string.Empty;
}
