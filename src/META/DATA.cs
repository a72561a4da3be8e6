/*
 * Loads a set of game data tables from CSV text, taking each either from a download or from a copy
 * cached on the device, and keeps them in static lists for lookup. LoadMetaDataAll runs as a
 * coroutine. It first fetches a base list whose rows give each table's name, version and URL, then
 * handles nine tables in a fixed order, downloading a table only when the base list's version is
 * higher than the one saved on the device. A successful download is cached in PlayerPrefs together
 * with its version; otherwise the cached text is read back. Each text goes through
 * CSVReader.MakeList into its list, which the list getters and id lookups then read. All
 * coroutines run on a component that the me property creates on first use, and progress strings go
 * out through load_state_message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace META
{
	/// <summary>
	/// The class derives from MonoBehaviour so that an instance can host coroutines. Every field
	/// and method is static, so all callers share one set of lists.
	/// </summary>
	public class DATA:MonoBehaviour
	{
		/// <summary>
		/// LoadData_MetaBase fetches this address and parses each CSV row into a MetaData. The
		/// name, ver and url of each row drive the per-table loads.
		/// </summary>
		public const string URL_MetaData = @"https://docs.google.com/spreadsheets/d/YOUR_SHEET_ID/export?format=csv&id=YOUR_SHEET_ID&gid=376951294";

        /// <summary>
        /// Holds one row per table. It stays null until a base download succeeds, and a later
        /// failed download leaves its previous contents in place.
        /// </summary>
        public static List<MetaData> mList_MetaData;
        /// <summary>
        /// Each table list is replaced by its LoadData_ method and stays null until that method has
        /// run. The lookups below return null while their list is null.
        /// </summary>
        public static List<StageData> mList_StageData;
        public static List<RoundData> mList_RoundData;
        public static List<CharData> mList_CharData;
        public static List<SkillData> mList_SkillData;
        public static List<ItemData> mList_ItemData;
        public static List<EffectData> mList_EffectData;
        public static List<AssetData> mList_AssetData;
        public static List<BackgroundData> mList_BackgroundData;
        public static List<SoundData> mList_SoundData;


        /// <summary>
        /// It is invoked without a null check, so it has to be assigned before LoadMetaDataAll
        /// starts.
        /// </summary>
        public static _Message load_state_message;

        /// <summary>
        /// After a run this holds the message of the last table step that began.
        /// </summary>
        public static string logMsg = string.Empty;
        /// <summary>
        /// This buffer is shared by every LoadData_ method, and each one overwrites it with its
        /// table's raw text before parsing. Inside LoadMetaDataAll the loaders run one after
        /// another, so these writes never overlap there.
        /// </summary>
        public static string str = string.Empty;
        #region LOAD
        /// <summary>
        /// This has to be started as a coroutine, for example through DATA.me.StartCoroutine. Each
        /// step yields on the nested coroutine, so tables load strictly in order and the sequence
        /// ends only after the last table is parsed.
        /// </summary>
        public static IEnumerator LoadMetaDataAll()
        {
            // MetaBase
            {
                logMsg = "▶(0/9) Base Metadata List Download from Server";
                load_state_message(logMsg);

                // The base list must finish first, because every later step reads its version and
                // URL through GetMeta.
                yield return me.StartCoroutine(LoadData_MetaBase());
            }

            // StageData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                // GetMeta returns null when the base list failed to download or has no row with
                // this name; a row with version -1 then stands in, so the table is read from the
                // device.
                m = GetMeta("StageData") ?? new MetaData() { name = "StageData", ver = "-1" };
                // int.Parse throws on a version cell that is empty or not a whole number, which
                // stops this coroutine, leaving this and every later table unloaded.
                svr_ver = int.Parse(m.ver);
                // PlayerPrefs.GetInt gives -1 when no version has been saved. A device that has
                // never stored this table therefore downloads it whenever the server version is 0
                // or more.
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                // For example, server 4 and device 3 gives 3 < 4, so the table is downloaded,
                // while 4 and 4 reads the cached copy. The fallback row's -1 is not above a device
                // value of -1 or higher, so that case also reads the cache.
                logMsg = "▶(1/9) StageData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                // m.url is only used when the flag is true. The fallback row has no url, but the
                // flag is false while the device version is -1 or higher.
                yield return me.StartCoroutine(LoadData_Stage(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // RoundData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                // The name here has to match the fixed keys inside LoadData_Round. The device
                // version is read from m.name + "_ver", but it is saved there under the literal
                // "RoundData_ver".
                m = GetMeta("RoundData") ?? new MetaData() { name = "RoundData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                // The step numbers and the /9 total are fixed text, so adding or removing a table
                // means renumbering every message.
                logMsg = "▶(2/9) RoundData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                yield return me.StartCoroutine(LoadData_Round(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // CharData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                // A version cell that is missing from the base list or out of date here only
                // changes the source of this table. The parse below still has to succeed for the
                // rest of the sequence to run.
                m = GetMeta("CharData") ?? new MetaData() { name = "CharData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(3/9) CharData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                yield return me.StartCoroutine(LoadData_Char(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // SkillData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("SkillData") ?? new MetaData() { name = "SkillData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(4/9) SkillData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                // Each yield return waits for the whole nested load, including its one-frame wait
                // after parsing.
                yield return me.StartCoroutine(LoadData_Skill(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // ItemData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("ItemData") ?? new MetaData() { name = "ItemData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(5/9) ItemData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                yield return me.StartCoroutine(LoadData_Item(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // EffectData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("EffectData") ?? new MetaData() { name = "EffectData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(6/9) EffectData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                // From here on the Effect, Asset, Background and Sound loaders trim the downloaded
                // text, as the stage loader does.
                yield return me.StartCoroutine(LoadData_Effect(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // AssetData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("AssetData") ?? new MetaData() { name = "AssetData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(7/9) AssetData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                yield return me.StartCoroutine(LoadData_Asset(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // BackgroundData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("BackgroundData") ?? new MetaData() { name = "BackgroundData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(8/9) BackgroundData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                yield return me.StartCoroutine(LoadData_Background(m.url, dvc_ver < svr_ver, svr_ver));
            }

            // SoundData
            {
                int dvc_ver = -1;
                int svr_ver = -1;
                MetaData m = null;
                m = GetMeta("SoundData") ?? new MetaData() { name = "SoundData", ver = "-1" };
                svr_ver = int.Parse(m.ver);
                dvc_ver = PlayerPrefs.GetInt(m.name + "_ver", -1);


                logMsg = "▶(9/9) SoundData from " + ((dvc_ver < svr_ver) ? "Server" : "Device");
                load_state_message(logMsg);

                // When this step returns, the coroutine ends, and anything waiting on it can read
                // each table list.
                yield return me.StartCoroutine(LoadData_Sound(m.url, dvc_ver < svr_ver, svr_ver));
            }
        }

        /// <summary>
        /// This is set when the base fetch finishes, whether it succeeded or not. It marks that the
        /// attempt is over, not that mList_MetaData holds data.
        /// </summary>
        public static bool bMetaDataLoaded = false;
        /// <summary>
        /// On a network error mList_MetaData is left unchanged. On a first run it is then null, and
        /// every table falls back to its cached copy.
        /// </summary>
        public static IEnumerator LoadData_MetaBase()
        {
            using WWW www = new WWW(URL_MetaData);
            // Yielding a WWW resumes the coroutine only once the request has completed or failed.
            yield return www;
            // WWW reports success with a null or empty error string.
            if (string.IsNullOrEmpty(www.error))
            {
                // The base list is not cached on the device, so each run needs this download to
                // see newer versions.
                mList_MetaData = CSVReader.MakeList<MetaData>(www.text);
            }

            bMetaDataLoaded = true;
        }

        /// <summary>
        /// Like the other list getters, this returns the shared list itself rather than a copy, so
        /// a caller's changes are seen by every other reader.
        /// </summary>
        public static List<MetaData> GetMetaList()
        {
            return mList_MetaData;
        }
        /// <summary>
        /// The scan returns the first row whose name equals _name under the culture-sensitive
        /// String.CompareTo. With duplicate names the earlier row wins, and a null list or no match
        /// gives null.
        /// </summary>
        public static MetaData GetMeta(string _name)
        {
            if (mList_MetaData != null)
                foreach (MetaData m in mList_MetaData)
                    if (m.name.CompareTo(_name) == 0)
                        return m;
            return null;
        }

        /// <summary>
        /// The result is null until LoadData_Stage has run.
        /// </summary>
        public static List<StageData> GetStageList()
        {
            return mList_StageData;
        }
        public static List<RoundData> GetRoundList()
        {
            return mList_RoundData;
        }
        public static List<CharData> GetCharList()
        {
            return mList_CharData;
        }
        public static List<SkillData> GetSkillList()
        {
            return mList_SkillData;
        }
        public static List<ItemData> GetItemList()
        {
            return mList_ItemData;
        }
        public static List<EffectData> GetEffectList()
        {
            return mList_EffectData;
        }
        public static List<AssetData> GetAssetList()
        {
            return mList_AssetData;
        }
        public static List<BackgroundData> GetBackgroundList()
        {
            return mList_BackgroundData;
        }
        public static List<SoundData> GetSoundList()
        {
            return mList_SoundData;
        }

        /// <summary>
        /// The lookups below all scan their list from the start on every call, so each costs time
        /// proportional to the list length. Each returns the first row whose id compares equal to
        /// _id, or null when the list is null or nothing matches.
        /// </summary>
        public static StageData GetStage(string _id)
        {
            if (mList_StageData != null)
                foreach (StageData m in mList_StageData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static RoundData GetRound(string _id)
        {
            if (mList_RoundData != null)
                foreach (RoundData m in mList_RoundData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        /// <summary>
        /// With duplicate ids, the character defined earlier in the CSV is the one returned.
        /// </summary>
        public static CharData GetChar(string _id)
        {
            if (mList_CharData != null)
                foreach (CharData m in mList_CharData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static SkillData GetSkill(string _id)
        {
            if (mList_SkillData != null)
                foreach (SkillData m in mList_SkillData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static ItemData GetItem(string _id)
        {
            if (mList_ItemData != null)
                foreach (ItemData m in mList_ItemData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static EffectData GetEffect(string _id)
        {
            if (mList_EffectData != null)
                foreach (EffectData m in mList_EffectData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        /// <summary>
        /// The result is null both for an unknown id and before LoadData_Asset has run, so callers
        /// cannot tell these two cases apart.
        /// </summary>
        public static AssetData GetAsset(string _id)
        {
            if (mList_AssetData != null)
                foreach (AssetData m in mList_AssetData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static BackgroundData GetBackground(string _id)
        {
            if (mList_BackgroundData != null)
                foreach (BackgroundData m in mList_BackgroundData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        public static SoundData GetSound(string _id)
        {
            if (mList_SoundData != null)
                foreach (SoundData m in mList_SoundData)
                    if (m.id.CompareTo(_id) == 0)
                        return m;
            return null;
        }
        #endregion LOAD
        #region LOAD_DETAIL
        /// <summary>
        /// With bDownload true the method fetches url and, on success, caches the text and records
        /// ver as the device version. A failed download, or bDownload false, reads the text cached
        /// by an earlier successful download. Either way the text is parsed into mList_StageData.
        /// </summary>
        public static IEnumerator LoadData_Stage(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    // Trimming before caching keeps leading and trailing whitespace, such as a
                    // final line break, out of both the stored text and the parse.
                    str = www.text.Trim();
                    // The text is stored as UTF-8 bytes in Base64, and both read paths below undo
                    // exactly these two steps. The key "StageData" must stay identical in all
                    // three places.
                    PlayerPrefs.SetString("StageData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    // The version is saved only after the text has been cached. A failed download
                    // keeps the old version, so the next run still sees the device behind and
                    // tries again.
                    PlayerPrefs.SetInt("StageData_ver", ver);
                }
                else
                {
                    // On a failed download the last cached copy is used, even though the base list
                    // reports a newer version.
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("StageData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("StageData")));
            }






            // The field takes whatever MakeList returns, whether the text came from the server or
            // the cache.
            mList_StageData = CSVReader.MakeList<StageData>(str);

            // The method waits one more frame after parsing before the caller continues.
            yield return null;
        }
        /// <summary>
        /// This follows the same flow as LoadData_Stage, using the keys RoundData and
        /// RoundData_ver.
        /// </summary>
        public static IEnumerator LoadData_Round(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    // The text is kept and cached exactly as received, without trimming.
                    str = www.text;
                    PlayerPrefs.SetString("RoundData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("RoundData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("RoundData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("RoundData")));
            }






            mList_RoundData = CSVReader.MakeList<RoundData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow as LoadData_Round, using the keys CharData and CharData_ver,
        /// and it also stores the untrimmed text.
        /// </summary>
        public static IEnumerator LoadData_Char(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text;
                    PlayerPrefs.SetString("CharData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("CharData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("CharData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("CharData")));
            }






            mList_CharData = CSVReader.MakeList<CharData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow under the keys SkillData and SkillData_ver, and stores the
        /// untrimmed text.
        /// </summary>
        public static IEnumerator LoadData_Skill(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text;
                    PlayerPrefs.SetString("SkillData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("SkillData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("SkillData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("SkillData")));
            }






            mList_SkillData = CSVReader.MakeList<SkillData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow under the keys ItemData and ItemData_ver, and stores the
        /// untrimmed text.
        /// </summary>
        public static IEnumerator LoadData_Item(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text;
                    PlayerPrefs.SetString("ItemData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("ItemData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("ItemData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("ItemData")));
            }






            mList_ItemData = CSVReader.MakeList<ItemData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow under the keys EffectData and EffectData_ver, and trims the
        /// download like the stage loader.
        /// </summary>
        public static IEnumerator LoadData_Effect(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text.Trim();
                    PlayerPrefs.SetString("EffectData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    // Because the version is written after the text, the saved version never
                    // describes text that failed to cache.
                    PlayerPrefs.SetInt("EffectData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("EffectData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("EffectData")));
            }






            mList_EffectData = CSVReader.MakeList<EffectData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow under the keys AssetData and AssetData_ver, with trimming.
        /// </summary>
        public static IEnumerator LoadData_Asset(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text.Trim();
                    PlayerPrefs.SetString("AssetData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("AssetData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("AssetData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("AssetData")));
            }






            mList_AssetData = CSVReader.MakeList<AssetData>(str);

            yield return null;
        }
        /// <summary>
        /// This follows the same flow under the keys BackgroundData and BackgroundData_ver, with
        /// trimming.
        /// </summary>
        public static IEnumerator LoadData_Background(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text.Trim();
                    PlayerPrefs.SetString("BackgroundData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("BackgroundData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("BackgroundData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("BackgroundData")));
            }






            mList_BackgroundData = CSVReader.MakeList<BackgroundData>(str);

            yield return null;
        }
        /// <summary>
        /// This is the last loader LoadMetaDataAll runs, under the keys SoundData and
        /// SoundData_ver, with trimming.
        /// </summary>
        public static IEnumerator LoadData_Sound(string url, bool bDownload, int ver)
        {
            if (bDownload)
            {
                using WWW www = new WWW(url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    str = www.text.Trim();
                    PlayerPrefs.SetString("SoundData", System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(str)));


                    PlayerPrefs.SetInt("SoundData_ver", ver);
                }
                else
                {
                    str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("SoundData")));
                }
            }
            else
            {
                str = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(PlayerPrefs.GetString("SoundData")));
            }






            // When this assignment finishes, the last table of the sequence is in place.
            mList_SoundData = CSVReader.MakeList<SoundData>(str);

            yield return null;
        }

        #endregion LOAD_DETAIL

        /// <summary>
        /// The me getter fills this field, and any caller can replace it through the setter.
        /// </summary>
        static DATA _me;

        /// <summary>
        /// This property hosts the static coroutines. On first use, or after the held component has
        /// been destroyed (Unity's == null is true for destroyed objects), it creates a GameObject
        /// named "MetaData" and adds a DATA component to it.
        /// </summary>
        public static DATA me
        {
            get
            {
                if (_me == null)
                {
                    GameObject g = new GameObject();
                    g.name = "MetaData";

                    _me = g.AddComponent<DATA>();
                }
                return _me;
            }
            set
            {
                // Assigning null here makes the next read create a fresh host object.
                _me = value;
            }
        }
    }
}
