/// <summary>
/// Two JSON version identifiers, BRIDAVIK_JSON_1_0 and BRIDAVIK_JSON_1_1.
/// </summary>
public enum JSONVERSIONS
{
    BRIDAVIK_JSON_1_0,
    BRIDAVIK_JSON_1_1
}
