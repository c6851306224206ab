/*
 * Builds a CSV of in-app products for the store, run by ticking startExport in the inspector.
 * Start must run first, because it sets the id prefix from a GameFunctions component, found by
 * name if none is assigned. Update notices the flag and starts the export coroutine. The coroutine
 * keeps only the IAP keys that begin with that prefix and writes one row per product. To get each
 * row's translated names it switches the global LocalizationManager language through eight
 * locales, waiting after each switch. It then writes the file and sets the starting language back.
 */
using System;
using System.Collections;
using I2.Loc;
using SIS;
using UnityEngine;
using Object = UnityEngine.Object;
using File = System.IO.File;

public class ExportGooglePlayIAP : MonoBehaviour
{
    public bool startExport;

    public GameObject gameFunctions;
    /// <summary>
    /// Read in Start from the assigned or found GameFunctions; with an empty prefix the filter in
    /// export would match every non-empty key.
    /// </summary>
    private string bundleIdPrefix = string.Empty;

    /// <summary>
    /// Written unchanged as the final price column of every exported row.
    /// </summary>
    private string fixedMicroPrice = "8000000";

    /// <summary>
    /// Seconds to wait after each language switch, so each product takes about eight times this,
    /// 0.8 s by default.
    /// </summary>
    private float langChangeDelay = 0.1f;

    public virtual void Start()
    {
        // Without one assigned in the inspector, GameFunctions is looked up by name.
        if (gameFunctions == null)
        {
            gameFunctions = GameObject.Find("GameFunctions");
            if (gameFunctions != null)
            {
                bundleIdPrefix = ((GameFunctions) gameFunctions.GetComponent(typeof(GameFunctions))).bundleIdentifier;
            }
            else
            {
                // Used only when no object named GameFunctions exists in the scene.
                bundleIdPrefix = "com.dormeza.";
            }
        }
        else
        {
            bundleIdPrefix = ((GameFunctions) gameFunctions.GetComponent(typeof(GameFunctions))).bundleIdentifier;
        }
        if (fixedMicroPrice == "8000000")
        {
            Debug.LogWarning("ExportGooglePlayIAP: fixedMicroPrice=8000000 (kr.8.00) is at default.");
        }
    }

    public virtual void Update()
    {
        if (startExport)
        {
            // Clearing the flag first means one tick starts exactly one coroutine instead of one
            // per frame.
            startExport = false;
            StartCoroutine(export());
        }
    }

    public virtual IEnumerator export()
    {
        string[] ids = IAPManager.GetIAPKeys();
        int i = 0;
        string tmpPrice = string.Empty;
        string csvText = string.Empty;
        int count = 0;
        // Saved so the language can be set back after the export changes it repeatedly.
        string language = LocalizationManager.CurrentLanguage;

        for (i = 0; i < ids.Length; i++)
        {
            // The strict length check keeps Substring from throwing and drops a key equal to the
            // prefix: with prefix "com.x.", "com.x." is skipped and "com.x.hero" is kept.
            if (ids[i].Length > bundleIdPrefix.Length && ids[i].Substring(0, bundleIdPrefix.Length) == bundleIdPrefix)
            {
                IAPObject obj = IAPManager.GetIAPObject(ids[i]);
                csvText += ids[i] + ",";
                csvText += "published,";
                csvText += "managed_by_android,";

                string title = obj.title;
                string charName = null;
                // Turns the title into a term suffix, e.g. "Big Bob" becomes "BIG_BOB", looked up
                // as "CHARNAME_BIG_BOB".
                string langCharName = title.Replace(" ", "_");
                langCharName = langCharName.ToUpper();

                csvText += "false,";

                // Locale entries inside this field are joined as locale;title;description; with
                // semicolons.
                csvText += "en_US;" + title + ";" + "Get the '" + title + "' character.;";

                // Norwegian (no_NO)
                LocalizationManager.CurrentLanguage = "NO";
                // Waits so the language change can take effect before the term is read.
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "no_NO;" + charName + ";" + "Figuren " + charName + ";";

                // Danish (da_DK)
                LocalizationManager.CurrentLanguage = "DK";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "da_DK;" + charName + ";" + "Figuren " + charName + ";";

                // Finnish (fi_FI)
                LocalizationManager.CurrentLanguage = "FI";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "fi_FI;" + charName + ";" + "" + charName + ";";

                // French (fr_FR)
                LocalizationManager.CurrentLanguage = "FR";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "fr_FR;" + charName + ";" + "Personnage " + charName + ";";

                // German (de_DE)
                LocalizationManager.CurrentLanguage = "DE";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "de_DE;" + charName + ";" + "Zeichen " + charName + ";";

                // Italian (it_IT)
                LocalizationManager.CurrentLanguage = "IT";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "it_IT;" + charName + ";" + "Carattere " + charName + ";";

                // Spanish (es_ES)
                LocalizationManager.CurrentLanguage = "ES";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                csvText += "es_ES;" + charName + ";" + "Personaje " + charName + ";";

                // Swedish (sv_SE)
                LocalizationManager.CurrentLanguage = "SE";
                yield return new WaitForSeconds(langChangeDelay);
                charName = LocalizationManager.GetTermTranslation("CHARNAME_" + langCharName);
                // The last locale ends with a comma, which closes the localized field before the
                // remaining columns.
                csvText += "sv_SE;" + charName + ";" + "Figuren " + charName + ",";

                tmpPrice = fixedMicroPrice;
                // The newline ends this product's row.
                csvText += "true," + tmpPrice + "\n";
                count++;
            }
        }
        
        // Overwrites the file at this relative path with all rows in one write.
        File.WriteAllText("AndroidIAP_Export.csv", csvText);
        // Runs only once the coroutine finishes, after the last product.
        LocalizationManager.CurrentLanguage = language;
    }
}
