using static GM_ConfigSystem;

/// <summary>
/// Anything that shows localised text. GM_ConfigSystem calls it after a language change
/// (SetReadableLanguage) and after a setting changes (SetConfigLanguage with that setting).
/// </summary>
public interface I_Language
{
    void SetReadableLanguage();
    void SetConfigLanguage(ConfigurationThing configThing);
}
