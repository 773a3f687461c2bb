[System.Serializable]
public class LanguageSet
{
    public string key;
    public string value;
}
