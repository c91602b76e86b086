/*
 * Holds translated UI strings in a lazily created singleton. init must run before GetText: it
 * builds a language-to-id-to-text table from the LStrings XML resource, then picks the current
 * language from the saved "lang" preference or, failing that, from a language name. GetText reads
 * the current language's table and returns an empty string when the language or id is missing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;

public class LocalizationManager
{
   public static LocalizationManager instance;
   public static LocalizationManager i
        {
         get
         {
            if (instance == null)
            {
               instance = new LocalizationManager();
            }

            return instance;
         }
        }
   
   
   private Dictionary<string, Dictionary<string, string>> localizedContent;

   /// <summary>
   /// Each code must match a public field of XMLLocalizedStringNode, because initStrings reads that
   /// field by reflection.
   /// </summary>
   private string[] languages = 
      {
         "en", "de", "fr", "es", "pt", "it", "ru"
      };

   private Dictionary<string, string> unityLanguages = new Dictionary<string, string>();

   public string _currentLanguage = "en";
   
   public LocalizationManager()
   {
      unityLanguages.Add("English", "en");
      unityLanguages.Add("German", "de");
      unityLanguages.Add("French", "fr");
      unityLanguages.Add("Spanish", "es");
      unityLanguages.Add("Portuguese", "pt");
      unityLanguages.Add("Italian", "it");
      unityLanguages.Add("Russian", "ru");
      // Slovak has no table of its own, so it falls back to English.
      unityLanguages.Add("Slovak", "en");
   }
   
   
   public void initStrings()
   {
    //XML Serialization
    var serializer = new XmlSerializer(typeof(XMLLocalizedStringContainer));
    Stream stream = new MemoryStream((Resources.Load("LStrings") as TextAsset).bytes);
    //Read XML inside LStrings.xml into Class XMLLocalizedStringContainer
    XMLLocalizedStringContainer localizedStrings = serializer.Deserialize(stream) as XMLLocalizedStringContainer;
    stream.Close();

    //initialize localization dictionary, inner dictionary maps String id and localized text, outter dkictionary maps languages and inner dicts
    for(int i = 0; i < languages.Length; i++)
         {
            Dictionary<string, string> texts = new Dictionary<string, string>();
            
            string lang = languages[i];

            for(int j = 0; j < localizedStrings.xmlLocalizedStringNodes.Count; j++)
            {
                 // Reads the node field named by the language code, so for "de" this is the node's
                 // de value.
                 string text = (string) localizedStrings.xmlLocalizedStringNodes[j].GetType().GetField(lang).GetValue(localizedStrings.xmlLocalizedStringNodes[j]);
                 // A repeated id in the XML throws here, since Dictionary.Add rejects duplicate
                 // keys.
                 texts.Add(localizedStrings.xmlLocalizedStringNodes[j].id, text);
            }

            localizedContent.Add(lang, texts);
         }
   }

   
   public void init(string currentLanguage)
   {
      // Starting from a fresh table means calling init again does not hit duplicate language keys
      // in initStrings.
      localizedContent = new Dictionary<string, Dictionary<string, string>>();

      initStrings();

      // A saved choice wins; otherwise a name such as "German" maps to "de", and unknown names
      // fall back to "en".
      if (PlayerPrefs.GetString("lang", "none") == "none")
      {
         
         string lang = "";

         if (unityLanguages.TryGetValue(currentLanguage, out lang)){
            _currentLanguage = lang;
         }
         
         else
         {
            _currentLanguage = "en";
         }
            
      }
      else
      {
         _currentLanguage = PlayerPrefs.GetString("lang");
      }
   }
   
   //return text based on current language
   public string GetText(string ID)
   {
         string text;
         try {
            text = localizedContent[_currentLanguage][ID];
         } catch (KeyNotFoundException) {
            text = "";
         }
         return text;
   }
   
   public static SystemLanguage GetApplicationSystemLanguage()
   {
      return Application.systemLanguage;
   }
}
