using System;
using System.Data;
using System.Runtime.Serialization;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node;
using BOSCommon.Interfaces;
using BOSCommon.Translations;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace DorroFen
{
    [Serializable]
    [NodeInfo(DisplayName = "Translations", Icon = "Translations.svg", Info = "Node containing translation data.", ConfigPanel = "General.Config.TranslationsPanel", SystemNode = true)]
    public class Translations : NodeBase, IConfigurationTranslator
    {
        /// <summary>
        /// Only new nodes get empty lists here; deserialized nodes keep their stored values.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            TranslationDataList = new List<TranslationData>();
            AddedLanguages = new List<string>();
        }

        public Translations()
        {
            TranslationData = new DataTable();
        }

        /// <summary>
        /// Creates no table or lists itself.
        /// </summary>
        public Translations(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
        }

        /// <summary>
        /// Guards access to the translation list.
        /// </summary>
        private readonly object mTableLock = new object();

        private System.Data.DataTable mTranslationData;
        /// <summary>
        /// DataTable is binary, remove this node setting with a binary version. 
        /// All translations are saved from "Program:RefreshTranslations" to TranslationDataList and serialized. 
        /// </summary>
        [Obsolete("This setting can be deleted after first release with new serialization."), NodeSetting(Hidden = true)]
        public DataTable TranslationData
        {
            get { return mTranslationData; }
            set
            {
                mTranslationData = value;
                OnPropertyChanged(nameof(TranslationData));
            }
        }

        private List<TranslationData> mTranslationDataList;
        [NodeSetting(Hidden = true)]
        public List<TranslationData> TranslationDataList
        {
            get { return mTranslationDataList; }
            set
            {
                mTranslationDataList = value;
                OnPropertyChanged(nameof(TranslationDataList));
            }
        }

        private List<string> mAddedLanguages;
        /// <summary>
        /// All added languages through <see cref="SelectLanguages"/>
        /// </summary>
        [NodeSetting(Hidden = true)]
        public List<string> AddedLanguages
        {
            get { return mAddedLanguages; }
            set
            {
                mAddedLanguages = value;
                OnPropertyChanged(nameof(AddedLanguages));
            }
        }

        [NodeFunction(Hidden = true)]
        public void RegisterTranslationString(string path, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            try
            {
                // Keys are stored in escaped form, so "it's" is kept and looked up as "it\''s";
                // every lookup compares against the escaped text.
                var translation = text.Replace("'", "\\''");
                lock (mTableLock)
                {
                    // Exact, case-sensitive match, so a text registered twice keeps a single
                    // entry.
                    TranslationData found = TranslationDataList.FirstOrDefault(x => x.Key == translation);
                    if (found == null)
                        TranslationDataList.Add(new TranslationData(translation, true));
                    else
                        found.Exists = true;
                }
            }
            catch (Exception e)
            {
                // Logged, then rethrown so the caller still sees the failure.
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Marks all translations as unused, lets the main node register the ones in use and removes the rest.
        /// </summary>
        /// <returns>A list of all found translations of all known <see cref="CultureInfo.TwoLetterISOLanguageName"/>.</returns>
        [NodeFunction(Hidden = true)]
        public List<TranslationData> RefreshTranslations()
        {
            // Any exception is swallowed, and the list is returned with whatever Exists flags were
            // set up to that point.
            try
            {
                lock (mTableLock)
                {
                    //O(n)
                    foreach (TranslationData translationData in TranslationDataList)
                        translationData.Exists = false;
                    // Entries the main node registers again during this call get Exists set back
                    // to true. All others are dropped by the filter below.
                    Host.MainNode.RegisterTranslations();
                    //O(2n)
                    TranslationDataList = TranslationDataList.Where(x => x.Exists == true).ToList();
                }
            }
            catch { }
            return TranslationDataList;
        }

        /// <summary>
        /// Selects all added languages that will be available for language selection in configuration. 
        /// Translations for languages that are no longer selected are removed from every entry. 
        /// </summary>
        [NodeFunction(Hidden = true)]
        public List<TranslationData> SelectLanguages(List<string> twoLetterIsoNameList)
        {
            // A node without a stored language list starts from an empty one.
            if (AddedLanguages == null)
                AddedLanguages = new List<string>();
            if (AddedLanguages != null)
            {
                // The caller's list object is stored, and its first entry becomes the default
                // language.
                AddedLanguages = twoLetterIsoNameList;

                //For every key translation in the TranslationDataList remove translations of languages that are not in AddedLanguages.
                foreach (TranslationData item in TranslationDataList)
                {
                    item.CleanUpUnusedLanguages(AddedLanguages);
                }
            }
            return TranslationDataList;
        }

        [NodeFunction(Hidden = true)]
        public CultureInfo GetDefaultLanguage()
        {
            // With no added languages, the current UI culture of the calling thread is the
            // default.
            if (AddedLanguages.Count > 0)
            {
                return new CultureInfo(AddedLanguages.First());
            }

            return CultureInfo.CurrentUICulture;
        }

        /// <summary>
        /// Only to transfer from configuration from bin to json.
        /// Not needed once .bin configuration will be obsolete.
        /// </summary>
        [Obsolete("Only to transfer from configuration from bin to json. Not needed once .bin configuration will be obsolete.")]
        public virtual void OnBinToJsonUpgrade()
        {
            if (TranslationData.Columns.Count > 3)
            {
                // Columns from index 3 on are taken as language codes and appended to
                // AddedLanguages as they stand.
                for (int i = 3; i < TranslationData.Columns.Count; i++)
                {
                    var column = TranslationData.Columns[i];
                    AddedLanguages.Add(column.ColumnName);
                }

                for (int i = 0; i < TranslationData.Rows.Count; i++)
                {
                    var translation = TranslationData.Rows[i];
                    var translationKey = translation["text"].ToString();
                    var found = TranslationDataList.FirstOrDefault(x => x.Key.ToString() == translationKey);
                    // Rows whose key is already in the list are left unchanged. If building a row
                    // throws, for example on a missing language column, the catch drops that row
                    // before it is added.
                    if (found == null)
                    {
                        try
                        {
                            found = new TranslationData()
                            {
                                Exists = true,
                                Key = translationKey
                            };

                            //skip 3 first is exist, text and ts
                            foreach (var language in AddedLanguages)
                            {
                                found.TrySetTranslation(language, translation[language].ToString());
                            }
                            TranslationDataList.Add(found);
                        }
                        catch {}
                    }
                }
            }

            // Later calls to this method read TranslationData.Columns, so they need a table to be
            // set again.
            TranslationData = null; //must be null so it does not duplicate on next run
        }

        protected override void OnInit()
        {
            base.OnInit();
        }
    }
}
