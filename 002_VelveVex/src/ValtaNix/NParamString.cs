using System.Collections.Generic;
using System.Text;

namespace ValtaNix
{
    /// <summary>
    /// A text sent by its key instead of its words, so each client shows it in its own language:
    /// the text's group and key, then named parameters ("@username@") with their values. ToString
    /// gives the form that travels in chat and mail messages: the parts joined by SEPARATOR
    /// (group, key, then name and value in pairs). ParseParamString turns that form back into the
    /// text, each "{name}" of the text filled with its value.
    /// </summary>
    public class NParamString
    {
        public const char SEPARATOR = '\u001f';

        private string m_strGroup = string.Empty;
        private string m_strKey = string.Empty;
        private List<KeyValuePair<string, string>> m_kParams = new List<KeyValuePair<string, string>>();

        public NParamString()
        {
        }

        public void SetFormat(string group, string key)
        {
            m_strGroup = group;
            m_strKey = key;
        }

        public void AddParam(string name, string value)
        {
            m_kParams.Add(new KeyValuePair<string, string>(name, value ?? string.Empty));
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_strGroup).Append(SEPARATOR).Append(m_strKey);
            foreach (KeyValuePair<string, string> param in m_kParams)
            {
                sb.Append(SEPARATOR).Append(param.Key).Append(SEPARATOR).Append(param.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The text a ToString form stands for, its parameters filled in; a string that is not in
        /// that form is given back as it is.
        /// </summary>
        public string ParseParamString(string paramString, NTextManager textManager)
        {
            if (string.IsNullOrEmpty(paramString) || paramString.IndexOf(SEPARATOR) < 0)
            {
                return paramString;
            }

            string[] parts = paramString.Split(SEPARATOR);
            SetFormat(parts[0], parts[1]);
            m_kParams.Clear();
            for (int i = 2; i + 1 < parts.Length; i += 2)
            {
                AddParam(parts[i], parts[i + 1]);
            }

            StringBuilder sb = new StringBuilder(textManager.GetText(m_strGroup, m_strKey));
            foreach (KeyValuePair<string, string> param in m_kParams)
            {
                sb.Replace("{" + param.Key.Trim('@') + "}", param.Value);
            }
            return sb.ToString();
        }
    }
}
