/*
 * Picks the UI language at startup and lets the player cycle through the configured localization
 * files, using each file's asset name as the language key. Awake first tries to match the device
 * language, then falls back to the saved choice or the first file. SetLocaliz applies a name,
 * records its position in languageIndex and saves it under "CurrentLanguage". ChoseNextLanguage
 * advances from that position and broadcasts "OnLanguageChanged" with the new name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SetLocalization : MonoBehaviour {

    [Serializable]
    public class ListLocalizationFiles {
        public TextAsset               localizationFile = new TextAsset ();
    }

    public List<ListLocalizationFiles> localizationList;

    private int languageIndex;

    private readonly Dictionary<SystemLanguage, string> systemLanguages;

    public SetLocalization () {
        localizationList =
            new List<ListLocalizationFiles>(0);
        systemLanguages =
            new Dictionary<SystemLanguage, string> ()
                {
                    {SystemLanguage.English,"en"},
                    {SystemLanguage.Russian,"ru"},
                    {SystemLanguage.German,"de"},
                    {SystemLanguage.Ukrainian,"uk"},
                    {SystemLanguage.Portuguese,"pt"},
                    {SystemLanguage.Spanish,"es"}
                };
    }

    private void Awake () {
        // "no" marks that no language has been saved yet, and only then is device-language
        // detection attempted.
        if (PlayerPrefsExt.GetString ("CurrentLanguage", "no") == "no")
        {
            if (SetDefaultLanguage ()) return;
        }
        // Reached when a language is saved or no file matched the device; with nothing saved the
        // first file's name is used, or null when the list is empty.
        SetLocaliz (PlayerPrefsExt.GetString ("CurrentLanguage", ReturnLocalization (0)));
      
    }

    private void SetLocaliz (string lang) {
        Localization.language = lang;
        // This is -1 when no file has this name, so the next ReturnLocalization() call starts at
        // index 0.
        languageIndex = localizationList.FindIndex (l => l.localizationFile.name == lang);
        PlayerPrefsExt.SetString ("CurrentLanguage", lang);
        PlayerPrefsExt.Save ();
    }

    public void ChoseNextLanguage () {
        string lang = ReturnLocalization ();
        SetLocaliz (lang);
        Messenger.Broadcast<string>("OnLanguageChanged", lang);
    }

    /// <summary>
    /// Cycles through the files from the one in use, wrapping to 0 after the last.
    /// </summary>
    private string ReturnLocalization () {
        // Example with three files: index 2 becomes 3, which is not below Count, so the index
        // resets to 0 and the first file's name is returned.
        if (++languageIndex >= localizationList.Count)
        {
            return localizationList[languageIndex = 0].localizationFile.name;
        }
        return localizationList[languageIndex].localizationFile.name;
    }

    private string ReturnLocalization (int index) {
        if (index < localizationList.Count)
        {
            return localizationList[index].localizationFile.name;
        }
        return null;
    }

    private bool SetDefaultLanguage () {
        SystemLanguage sysLang = Application.systemLanguage;
        if (systemLanguages.ContainsKey (sysLang))
        {
            // Each file is made active in turn so its "constlanguage" entry can be compared with
            // the device language code; on no match Localization.language is left on the last file
            // tried until Awake overwrites it.
            for (int j = 0; j < localizationList.Count; j++)
            {
                Localization.language = localizationList[j].localizationFile.name;
                if (Localization.Get ("constlanguage") == systemLanguages[sysLang])
                {
                    SetLocaliz(localizationList[j].localizationFile.name);
                    return true;
                }
            }
        }
        return false;
    }
}
