/*
 * Runs the settings popup: sound and music mute toggles, a language picker and the close
 * animation. OnOpen rebuilds the language key list, makes a new LangItems list, subscribes to
 * language-item and dictionary-loaded events and binds every button. The first press of the
 * language button asynchronously spawns one item per key into the scroll list. When an item raises
 * its event, ChangeLanguage strips the known keys from the localization store and reloads the
 * "Default" dictionary tagged with this form. OnLoadDictionarySuccess then saves the language,
 * relabels the form and broadcasts a language-change event. OnClose unsubscribes both events,
 * rewinds tweens and destroys the spawned items.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GameFramework;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class SettingForm : UGuiForm
    {
        [SerializeField]
        private Button CloseButton;


        [SerializeField]
        private Button SoundButton;

        [SerializeField]
        private Button MusicButton;

        [SerializeField]
        private Image ImgSoundOn;
        [SerializeField]
        private Image ImgSoundOff;

        [SerializeField]
        private Image ImgMusicOn;
        [SerializeField]
        private Image ImgMusicOff;

        [SerializeField]
        private UnityEngine.UI.Button LanguageButton;

        [SerializeField]
        private UnityEngine.UI.ScrollRect LanguageList;

        [SerializeField]
        private UnityEngine.UI.Text TitleText;
        
        
        [SerializeField]
        private UnityEngine.UI.Text ChangeText;

        /// <summary>
        /// Language names in list order; each spawned item is given its own entry.
        /// </summary>
        private System.Collections.ArrayList LanguageKeys;

        /// <summary>
        /// Holds the spawned item GameObjects. Each OnOpen replaces it with a new instance, which
        /// is also passed as the load's user data, so its identity tells callbacks from this
        /// opening apart from older ones.
        /// </summary>
        private System.Collections.ArrayList LangItems;

        /// <summary>
        /// Set when the items are requested, so a second press before their loads complete spawns
        /// no second set.
        /// </summary>
        private bool LangItemsRequested;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);            
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // The keys are rebuilt on each opening; they are passed to each item and used as
            // localization keys for the language names.
            LanguageKeys = new System.Collections.ArrayList(10);
            LanguageKeys.Add("English");
           LanguageKeys.Add("ChineseSimplified");
           LanguageKeys.Add("ChineseTraditional");
           LanguageKeys.Add("French");
           LanguageKeys.Add("German");
           LanguageKeys.Add("Hindi");
           LanguageKeys.Add("Arabic");

            // The list is sized for one item per key and starts empty; LangItemsRequested is
            // cleared so the next language-button press spawns a fresh set.
            LangItems = new System.Collections.ArrayList(LanguageKeys.Count);
            LangItemsRequested = false;
            LanguageList.gameObject.SetActive(false);



            // Paired with the Unsubscribe in OnClose, so each opening holds only one subscription.
            GameEntry.Event.Subscribe(LoadDictionarySuccessEventArgs.EventId, OnLoadDictionarySuccess);

            DG.Tweening.DOTweenAnimation shadow_In = (from p in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>() where p.id == "Shadow_In" select p).FirstOrDefault();
            shadow_In.DOPlayById("Shadow_In");

            // The switches show the groups' current mute state, not a stored preference: "on"
            // means the group is not muted.
            UpdateMusicSwitch(!GameEntry.Sound.IsMuted("Music"));
            UpdateSoundSwitch(!GameEntry.Sound.IsMuted("Sound"));

            //bind events
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(()=>{
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap, null, null);
                AnimateClose();
                });

            SoundButton.onClick.RemoveAllListeners();
            SoundButton.onClick.AddListener(()=>{
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap, null, null);
                ToggleSound();
            });

            MusicButton.onClick.RemoveAllListeners();
            MusicButton.onClick.AddListener(()=>{
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap, null, null);
                ToggleMusic();
            });

            //Language
            Text lang = LanguageButton.GetComponentInChildren<Text>();
            // The button shows the current language's name, looked up through the localizer using
            // the language enum's name as key.
            lang.text = LocalizeFormatHelper.GetLocalizedString(GameEntry.Localization.Language.ToString());
            
            LanguageButton.onClick.RemoveAllListeners();
            LanguageButton.onClick.AddListener(() =>
            { 
                LanguageList.gameObject.SetActive(true);

                // Only components on the list object itself are rewound, so the slide-in below
                // restarts from its first frame on every press.
                DG.Tweening.DOTweenAnimation[] anis = LanguageList.GetComponents<DG.Tweening.DOTweenAnimation>();
                foreach (var ani in anis)
                {
                    ani.DORewind();
                }
                
                // Items are spawned only on the first press after an open. Loading is
                // asynchronous, so items are added to LangItems in the order their loads complete,
                // not necessarily in key order; a load that completes after the form closed, or
                // for an earlier opening, spawns nothing.
                if(!LangItemsRequested)
                {
                    LangItemsRequested = true;
                    foreach(var item in LanguageKeys)
                    {
                        // A foreach loop variable is a new variable for each pass in C#, so each
                        // callback's captured item is that pass's own key, whatever order the
                        // loads finish in.
                        GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Language"), new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, data) =>
                           {
                               if (!Available || data != LangItems)
                               {
                                   return;
                               }
                               GameObject go = Instantiate((GameObject)asset, LanguageList.content);

                               LangItem item1 = go.GetComponent<LangItem>();
                               item1.SetData((string)item);

                               LangItems.Add(go);
                           }), LangItems);
                    }
                    
                }

                // "Panel_In" is played on every press, even when the items were already spawned.
                DG.Tweening.DOTweenAnimation panel_in = (from  p in anis where p.id == "Panel_In" select p).FirstOrDefault();
                panel_in.DOPlayById("Panel_In");
            });

            // Paired with the Unsubscribe in OnClose.
            GameEntry.Event.Subscribe(LangItemEvent.EventId, OnItemEvent);
            
        }

        /// <summary>
        /// Fired by a language item. Every item is refreshed with its own key, the dictionary is
        /// reloaded, and the list slides out if it is showing.
        /// </summary>
        private void OnItemEvent(object sender, GameFramework.GameFrameworkEventArgs e)
        {   
            // Each spawned item is given its own Key again, so it can redraw itself after the
            // language change.
            foreach(object item in LangItems)
            {
                GameObject go = (GameObject)item;
                LangItem item1 = go.GetComponent<LangItem>();
                item1.SetData(item1.Key);
            }

            // Starts an asynchronous reload; the form's labels are updated only when
            // OnLoadDictionarySuccess sees the load finish.
            ChangeLanguage();

             
            // The slide-out runs only while the list is shown, and its completion callback hides
            // the list after the animation ends.
            if (LanguageList.gameObject.activeSelf)
            {   
                DG.Tweening.DOTweenAnimation[] anis = LanguageList.GetComponents<DG.Tweening.DOTweenAnimation>();
                DG.Tweening.DOTweenAnimation panel_out = (from  p in anis where p.id == "Panel_Out" select p).FirstOrDefault();
                panel_out.tween.OnComplete(() => { LanguageList.gameObject.SetActive(false);  });

                panel_out.DOPlayById("Panel_Out");
            }
             
             
        }

        /// <summary>
        /// Loads the dictionary XML at the fixed path shown and removes from the localization store
        /// every key it names, then asks for the "Default" dictionary again with this form as user
        /// data. Removing first lets the reload set those keys instead of meeting entries that
        /// already exist.
        /// </summary>
        private void ChangeLanguage()
        { 
            GameEntry.Resource.LoadAsset("Assets/Game/Localization/ChineseSimplified/Dictionaries/Default.xml", new GameFramework.Resource.LoadAssetCallbacks((assetName, asset, duration, userData) => {
                TextAsset dict = (TextAsset)asset;
                System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                // With no resolver, external DTDs or entities referenced by the file are not
                // fetched while parsing.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(dict.text);
                System.Xml.XmlNode xmlRoot = xmlDocument.SelectSingleNode("Dictionaries");
                System.Xml.XmlNodeList xmlNodeList = xmlRoot.ChildNodes;
                for (int i = 0; i < xmlNodeList.Count; i++)
                {
                    System.Xml.XmlNode xmlNode = xmlNodeList.Item(i);
                    // A top-level node that is not a "Dictionary" has its own element name removed
                    // as a key, and its children are skipped.
                    if (xmlNode.Name != "Dictionary")
                    {
                        GameEntry.Localization.RemoveRawString(xmlNode.Name);
                        continue;
                    }

                    System.Xml.XmlNodeList xmlNodeList1 = xmlNode.ChildNodes;
                    for (int j = 0; j < xmlNodeList1.Count; j++)
                    {
                        System.Xml.XmlNode xmlNode1 = xmlNodeList1.Item(j);
                        if (xmlNode1.Name != "String")
                        {
                            continue;
                        }
                
                        // Every "String" element is read for its "Key" attribute; entries whose
                        // name is not "String" are skipped.
                        string key = xmlNode1.Attributes.GetNamedItem("Key").Value;
                        GameEntry.Localization.RemoveRawString(key);
                    }
                }

                // Passing this form as user data lets OnLoadDictionarySuccess ignore loads that
                // other code starts.
                GameEntry.Localization.LoadDictionary("Default", this);
            }));
        }

        private void OnLoadDictionarySuccess(object sender, GameFramework.Event.GameEventArgs e)
        {
            LoadDictionarySuccessEventArgs ne = (LoadDictionarySuccessEventArgs)e;
            // Dictionary loads started elsewhere fire the same event; only the one this form
            // requested goes on.
            if (ne.UserData != this)
            {
                return;
            }

            // Stores the localizer's current language under "Setting.Language" and writes settings
            // at once.
            GameEntry.Setting.SetString("Setting.Language", GameEntry.Localization.Language.ToString());
            GameEntry.Setting.Save();

            Text lang = LanguageButton.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString(GameEntry.Localization.Language.ToString());

            lang = SoundButton.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Setting_Sound");

            lang = ImgSoundOn.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Button_On");

            lang = ImgSoundOff.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Button_Off");

            lang = MusicButton.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Setting_Music");

            lang = ImgMusicOn.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Button_On");

            lang = ImgMusicOff.GetComponentInChildren<Text>();
            lang.text = LocalizeFormatHelper.GetLocalizedString("Button_Off");

            TitleText.text = LocalizeFormatHelper.GetLocalizedString("Title_Setting");
            ChangeText.text = LocalizeFormatHelper.GetLocalizedString("Button_Change");

            // The event object comes from the reference pool, and the event system is handed the
            // instance as it fires.
            CommonEvent en = ReferencePool.Acquire<CommonEvent>();
            en.EventType = CommonEventType.ChangeLanguage;
            GameEntry.Event.Fire(this, en);
            
            Log.Info("Load dictionary '{0}' OK.", ne.DictionaryName);
        }

        /// <summary>
        /// Plays the "Frame_Out" animation found anywhere in the hierarchy and closes the form when
        /// it ends.
        /// </summary>
        private void AnimateClose()
        {
            #region
            DG.Tweening.DOTweenAnimation ani_OUT = (from p in GetComponentsInChildren<DG.Tweening.DOTweenAnimation>() where p.id == "Frame_Out" select p).FirstOrDefault();
            ani_OUT.tween.OnComplete(() =>
            {
                Debug.Log("Setting form closed");
                Close();
            });

            ani_OUT.DOPlayById("Frame_Out");
            #endregion

        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        protected override void OnClose(object userData)
        {
            base.OnClose(userData);
             
            // Removing both handlers stops a closed form from reacting to language events or
            // dictionary loads.
            GameEntry.Event.Unsubscribe(LangItemEvent.EventId, OnItemEvent);
            GameEntry.Event.Unsubscribe(LoadDictionarySuccessEventArgs.EventId, OnLoadDictionarySuccess);

            DG.Tweening.DOTweenAnimation[] anis = this.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();
            foreach (var ani in anis)
            {
                ani.DORewind();
            }

             
            // The spawned items are destroyed but the list is not cleared; OnOpen makes a new
            // list, so these entries are never read again.
            foreach(object go in LangItems)
            {
                Destroy((GameObject)go);
            }
        }

        /// <summary>
        /// Flips the "Sound" group's mute and redraws the switch. For example, when sound is not
        /// muted, isOn is true, Mute("Sound", true) mutes it, and UpdateSoundSwitch(false) shows
        /// the Off image.
        /// </summary>
        public void ToggleSound()
        {
            bool isOn = !GameEntry.Sound.IsMuted("Sound");
            GameEntry.Sound.Mute("Sound", isOn);
            UpdateSoundSwitch(!isOn);
        }

        /// <summary>
        /// Same flip as ToggleSound for the "Music" group.
        /// </summary>
        public void ToggleMusic()
        {
            bool isOn = !GameEntry.Sound.IsMuted("Music");
            GameEntry.Sound.Mute("Music", isOn);
            UpdateMusicSwitch(!isOn);
        }

        /// <summary>
        /// Exactly one of the two images is active at a time, matching isOn.
        /// </summary>
        private void UpdateSoundSwitch(bool isOn)
        {
            ImgSoundOn.gameObject.SetActive(isOn);
            ImgSoundOff.gameObject.SetActive(!isOn);
        }

        private void UpdateMusicSwitch(bool isOn)
        {
            ImgMusicOn.gameObject.SetActive(isOn);
            ImgMusicOff.gameObject.SetActive(!isOn);
        }
    }
}
