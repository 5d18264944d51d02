/*
 * Keeps the current language code, maps supported system languages to codes and codes to resource
 * folders, and persists the choice in PlayerPrefs. LoadLanguage reads the stored code; when none
 * is stored it selects English, which also saves it. The folder getters fall back to the English
 * folder while no code is set. GetLanguageFolderVaildCheck builds a local path under the language
 * folder, accepts it when a file exists under either the MD5-hashed name or the plain name, and in
 * that case returns the input prefixed with the language folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ValtaNix;
using System.IO;

public class Language : NrTSingleton<Language>
{
	// __________________________________________________
	// string define
	private const string	LANG_KOR	=	"KOR";
	private const string	LANG_ENG	=	"ENG";

	// __________________________________________________
	// member Value

	private string PLAYERPREFS_KEY_NAME = "LANGUAGE";

	// current language
	private Dictionary<SystemLanguage, string>	m_supportedSystemLanguage;
	/// <summary>
	/// Keys are the only codes SetLanguage(string) accepts; values end in '/' so callers can append
	/// file paths directly.
	/// </summary>
	private Dictionary<string, string>			m_languageFolders;
	private string	m_language	=	string.Empty;

	// __________________________________________________
	// private Function
	private Language()
	{
		m_supportedSystemLanguage = new Dictionary<SystemLanguage, string>();
		m_supportedSystemLanguage.Add(SystemLanguage.English, LANG_ENG);
		m_supportedSystemLanguage.Add(SystemLanguage.Korean, LANG_KOR);

		m_languageFolders = new Dictionary<string, string>();
		m_languageFolders.Add(LANG_KOR, "lang/kor/");
		m_languageFolders.Add(LANG_ENG, "lang/eng/");

		m_language = string.Empty;
	}

	// __________________________________________________
	// public Function
	
	public bool Initialize()
	{
		return true;
	}

	public void LoadLanguage()
	{
		// load from playerpref
		m_language = PlayerPrefs.GetString(PLAYERPREFS_KEY_NAME, string.Empty);
		if( string.IsNullOrEmpty(m_language) == true )
		{
			SetLanguage(SystemLanguage.English);
		}
	}

	public string GetLanguageFolder()
	{
		if (string.IsNullOrEmpty(m_language))
			return m_languageFolders[LANG_ENG];

		return m_languageFolders[m_language];
	}

	public string GetAPKLanguageFolder()
	{
		string language = string.Empty;

		if (string.IsNullOrEmpty(m_language))
			language = m_languageFolders[LANG_ENG];
		else
			language = m_languageFolders[m_language];

		// Example: with "KOR" set this returns "APKResources/lang/kor/".
		language = string.Format("APKResources/{0}", language);
		return language;
	}

	public string GetLanguage()
	{
		return m_language;
	}

	/// <summary>
	/// Language Folerd Path Check
	/// </summary>
	/// <param name="strDataPath">파일 경로.</param>
	public string GetLanguageFolderVaildCheck(string strDataPath)
	{
		string strFilePath = string.Empty;

        string pDataFolderName = TsLoader.localRoot;
		// Language Folder Path를 추가 시켜 준다.
		strFilePath = string.Format("{0}/{1}/{2}", pDataFolderName, GetLanguageFolder(), strDataPath);
		
		// Path를 Hash화 시킨다.
		string temp = ValtaNix.NDataReader.GetMD5(strFilePath);
		// The hash covers the whole path but replaces only the file name: it is joined to the
		// original directory.
		string fileDir = Path.GetDirectoryName(strFilePath);
		string strFullPath = Path.Combine(fileDir, temp);
		bool bVaild = false;

		// VaildCheck
		if (File.Exists(strFullPath) == true)
		{
			bVaild = true;
		}
		else if (File.Exists(strFilePath) == true)
		{
			bVaild = true;
		}
		
		// Vaild하다면 LanguagePath를 다시 붙여준다.
		if (bVaild == true)
		{
			// Example: "a/b.txt" with KOR becomes "lang/kor/a/b.txt"; when neither file exists the
			// input is returned unchanged.
			strDataPath = string.Format("{0}{1}", GetLanguageFolder(), strDataPath);			
		}
		
		return strDataPath;
	}

	/// <summary>
	/// Unsupported system languages fall back to English, so this overload returns true in every
	/// case.
	/// </summary>
	public bool SetLanguage(SystemLanguage language)
	{
		if (m_supportedSystemLanguage.ContainsKey(language) == true)
		{
			SetLanguage(m_supportedSystemLanguage[language]);
		}
		else
		{
			SetLanguage(LANG_ENG);
		}
		
		return true;
	}

	public bool SetLanguage(string language)
	{
		// Lookup uses the dictionary's default case-sensitive comparison, so "kor" is rejected and
		// the current language is left as it was.
		if (m_languageFolders.ContainsKey(language) == false)
		{
			return false;
		}

        m_language = language;
        // Saving here is what lets LoadLanguage restore the choice on the next run.
        PlayerPrefs.SetString(PLAYERPREFS_KEY_NAME, m_language);
		return true;
	}
}
