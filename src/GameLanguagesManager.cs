/*
 * Holds the shared text tables, keyed first by language and then by text id.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLanguagesManager
{
    public static GameLanguagesManager Instance = new GameLanguagesManager();

    public Dictionary<SystemLanguage, Dictionary<string, string>> LanguageConfigs;
}
