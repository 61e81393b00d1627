/*
 * Runs the shop screen. On open it reads stored player data and data-table rows to fill in prices,
 * counts and level panels, and it connects every button to a purchase path. Real-money products go
 * through manager.BuyProduct, and their results come back later in OnBoughtEvent, which grants the
 * reward and refreshes the panel involved. Items paid for with diamonds (coin packs, super burger
 * and VIP levels, timed earnings) are checked and paid for directly in their click handlers.
 * AddDiamond and AddCoins are the shared write path: they update the stored totals, fire change
 * events and run count-up coroutines on the header texts. The free-diamond reward ad reports back
 * through AdEvent, its cooldown is animated each frame in OnUpdate, and OnClose removes the two
 * event subscriptions made in OnOpen.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;

namespace LorleVan
{
    /// <summary>
    /// Shop UI form that passes itself to ShowRewardVideo as the ad source, so the outcome of the
    /// reward ad is handled in its own AdEvent method.
    /// </summary>
    public class ShopForm: IPxLayout, IAdSource
    {
        /// <summary>
        /// Header texts for the coin, diamond and level totals. AddCoinsCo and AddDiamondCo animate
        /// the coin and diamond texts, and a child Image of each is passed as the target to the
        /// reward effects' ParMove.Play.
        /// </summary>
        [SerializeField] private Text CoinText;
        [SerializeField] private Text DiamondText;
        [SerializeField] private Text LevelText;

        [SerializeField] private Button CloseButton;

        /// <summary>
        /// New-player gift and no-ad offer widgets. UpdateNewPlayerUI uses the gift and no-ad flags
        /// to decide which widgets are visible and which price and diamond amount they show.
        /// </summary>
        [SerializeField] private Text NPGiftDiamondText;
        [SerializeField] private Button NPGiftButton;
        [SerializeField] private Image PlusStaticImage;
        [SerializeField] private Image NoAdStaticImage;
        [SerializeField] private Button NoAdButton;
        [SerializeField] private Text NoAdPriceText;
        [SerializeField] private Text NPGiftPriceText;

        /// <summary>
        /// Free-diamond reward-ad widgets. The slider and its text are visible only while the
        /// cooldown runs; the panel shows the quantity from the data table whenever a claim is
        /// possible.
        /// </summary>
        [SerializeField] private Button FreeDiamondButton;
        [SerializeField] private Image FreeDiamondPanel;
        [SerializeField] private Slider FreeDiamondCdSlider;
        [SerializeField] private Text SliderText;

        /// <summary>
        /// Four real-money diamond packs. Index 1 to 4 maps to purchase-count slots 0 to 3 and to
        /// the diamond table rows in order.
        /// </summary>
        [SerializeField] private Button DiamondButton1;
        [SerializeField] private Text DiamondCountText1;
        [SerializeField] private Text DiamondPriceText1;
        [SerializeField] private Button DiamondButton2;
        [SerializeField] private Text DiamondCountText2;
        [SerializeField] private Text DiamondPriceText2;
        [SerializeField] private Button DiamondButton3;
        [SerializeField] private Text DiamondCountText3;
        [SerializeField] private Text DiamondPriceText3;
        [SerializeField] private Button DiamondButton4;
        [SerializeField] private Text DiamondCountText4;
        [SerializeField] private Text DiamondPriceText4;

        /// <summary>
        /// One-time manager purchases. Once a manager is owned, its possess image is shown and its
        /// button is disabled.
        /// </summary>
        [SerializeField] private Button LobbyButton;
        [SerializeField] private Button DutyButton;
        [SerializeField] private Text LobbyPriceText;
        [SerializeField] private Text DutyPriceText;
        [SerializeField] private Text LobbyMultipleText;
        [SerializeField] private Text DutyMultipleText;

        /// <summary>
        /// Four timed earning boosts paid for with diamonds. Buttons 1 to 4 stand for earning ids
        /// 11, 12, 21 and 22 in both BuyEarning and UpdateEarningPanel.
        /// </summary>
        [SerializeField] private Button EarningButton1;
        [SerializeField] private Text EarningTimeText1;
        [SerializeField] private Text EarningFacText1;
        [SerializeField] private Text EarningCostText1;
        [SerializeField] private Text OperatingText1;
        [SerializeField] private Image ImgDisableMask1;
        [SerializeField] private Button EarningButton2;
        [SerializeField] private Text EarningTimeText2;
        [SerializeField] private Text EarningFacText2;
        [SerializeField] private Text EarningCostText2;
        [SerializeField] private Text OperatingText2;
        [SerializeField] private Image ImgDisableMask2;
        [SerializeField] private Button EarningButton3;
        [SerializeField] private Text EarningTimeText3;
        [SerializeField] private Text EarningFacText3;
        [SerializeField] private Text EarningCostText3;
        [SerializeField] private Text OperatingText3;
        [SerializeField] private Image ImgDisableMask3;
        [SerializeField] private Button EarningButton4;
        [SerializeField] private Text EarningTimeText4;
        [SerializeField] private Text EarningFacText4;
        [SerializeField] private Text EarningCostText4;
        [SerializeField] private Text OperatingText4;
        [SerializeField] private Image ImgDisableMask4;

        /// <summary>
        /// Super burger level panel. Lower shows the current level and higher shows the next; at
        /// max level only the higher image is kept, and it shows the current level.
        /// </summary>
        [SerializeField] private Button SuperBurgerButton;
        [SerializeField] private Image ImgSuperBurgerLower;
        [SerializeField] private Image ImgSuperBurgerHigher;
        [SerializeField] private Text SuperBurgerLevelLower;
        [SerializeField] private Text SuperBurgerLevelHigher;
        [SerializeField] private Text SuperBurgerPrice;
        [SerializeField] private Image ImgMaxPanel;
        [SerializeField] private Image ImgSuperBurgerArrow;

        [SerializeField] private Button VipLevelButton;
        [SerializeField] private Image ImgVipLower;
        [SerializeField] private Image ImgVipHigher;
        [SerializeField] private Text VipLowerText;
        [SerializeField] private Text VipHigherText;
        [SerializeField] private Text VipPriceText;
        [SerializeField] private Image ImgVipMaxPanel;
        [SerializeField] private Image ImgVipArrow;

        /// <summary>
        /// Coin packs bought with diamonds. The click handlers read their price texts back to get
        /// the diamond cost.
        /// </summary>
        [SerializeField] private Button LowCoinButton;
        [SerializeField] private Text LowCoinText;
        [SerializeField] private Text LowCoinPriceText;
        [SerializeField] private Button HighCoinButton;
        [SerializeField] private Text HighCoinText;
        [SerializeField] private Text HighCoinPriceText;
        /// <summary>
        /// SDK component fetched in OnOpen. Every purchase, ad and statistics call goes through it,
        /// so the handlers only work after OnOpen has run.
        /// </summary>
        private NORTETECManager manager;
        /// <summary>
        /// Time of the last free-diamond claim, or DateTime.MinValue when none is recorded.
        /// OnUpdate measures the cooldown from this value.
        /// </summary>
        private DateTime freeDiamondTime;
        /// <summary>
        /// Free-diamond cooldown in seconds, converted from the hours value in the data table
        /// (default 4 hours = 14400 s).
        /// </summary>
        private int cdTime;
        /// <summary>
        /// Remaining cooldown stored as a time of day on a fixed base date, so formatting it with
        /// HH:mm:ss shows the countdown. OnUpdate subtracts the elapsed seconds from it each frame.
        /// </summary>
        private DateTime CounterDownTime;
        /// <summary>
        /// Coin amounts granted by the low and high coin packs at the player's current level.
        /// UpdateCoinPanel caches them and the coin buttons pay them out.
        /// </summary>
        private BigInteger lowCoinRate;
        private BigInteger highCoinRate;
        
        /// <summary>
        /// Two tab pages and their tab buttons. Switching tabs shows one page and recolors both
        /// buttons to mark the active one.
        /// </summary>
        [SerializeField] private ScrollRect SelectedPanel;
        [SerializeField] private ScrollRect ShopPanel;
        [SerializeField] private Button SelectedButton;
        [SerializeField] private Button ShopButton;
        /// <summary>
        /// Running count-up animations. Each new AddCoins or AddDiamond call stops the previous
        /// one, so two coroutines never write the same text.
        /// </summary>
        private Coroutine coinCoroutine;
        private Coroutine diamondCoroutine;

        [SerializeField] private Image ImgNewGiftPossess;
        [SerializeField] private Image ImgLobbyPossess;
        [SerializeField] private Image ImgDutyPossess;

        /// <summary>
        /// Badges showing the bonus diamonds for each pack. A badge is hidden when its row's Free
        /// value is 0.
        /// </summary>
        [SerializeField] private Image ImgDiamondFree1;
        [SerializeField] private Image ImgDiamondFree2;
        [SerializeField] private Image ImgDiamondFree3;
        [SerializeField] private Image ImgDiamondFree4;
        [SerializeField] private Text DiamondFreeText1;
        [SerializeField] private Text DiamondFreeText2;
        [SerializeField] private Text DiamondFreeText3;
        [SerializeField] private Text DiamondFreeText4;
        
        /// <summary>
        /// Reward particle objects loaded in OnOpen. They stay null until the asynchronous load
        /// finishes, and OnClose destroys them.
        /// </summary>
        private GameObject coinEffect;
        private GameObject diamondEffect;
        [SerializeField]
        private Text NewPlayerText;
        public ShopForm()
        {
        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        /// <summary>
        /// Fills every panel from stored data and data tables, then connects all the button
        /// handlers. Each button's listeners are cleared before new ones are added, so a repeated
        /// OnOpen on the same instance does not stack a second purchase handler on the same button.
        /// </summary>
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            string LevelLocalizedString = LocalizeFormatHelper.GetLocalizedString("Level_Level");
            LevelText.text = LocalizeFormatHelper.FormatValue(LevelLocalizedString, GameEntry.PersistentData.GetPlayerLevel());
            CoinText.text = GameEntry.PersistentData.GetCoinCount().CustomString();
            DiamondText.text = $"{GameEntry.PersistentData.GetDiamondCount()}";
            CloseButton.onClick.RemoveAllListeners();
            CloseButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                Close();
            });

            // Must run before any handler below can fire, because all of them use manager.
            manager = Global.SDKManager.GetComponent<NORTETECManager>();
            // Purchase results arrive asynchronously through this event. OnClose removes the
            // subscription.
            GameEntry.Event.Subscribe(ProductBoughtArgs.EventId, OnBoughtEvent);
            NPGiftButton.onClick.RemoveAllListeners();
            NPGiftButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                // The gift can be bought only once. If the stored flag is already set, the click
                // only plays the sound.
                bool bought = GameEntry.PersistentData.GetNewPlayerGiftFlag();
                if (!bought)
                {
                    // If no-ad is already owned, the diamond-only gift product is offered;
                    // otherwise it is the gift that also grants no-ad. The goods name recorded for
                    // statistics matches the product chosen.
                    var noad = GameEntry.PersistentData.NoAdFlag();
                    if (noad)
                    {
                        manager.BuyProduct("burger.tapper.freshgift.2");
                        manager.IAPTry.goods = "newDiamondGift";
                        manager.SendEvent(SDKStatisticsEventType.IAPTry);
                    }
                    else
                    {
                        manager.BuyProduct("burger.tapper.freshgift.1");
                        manager.IAPTry.goods = "newGift";
                        manager.SendEvent(SDKStatisticsEventType.IAPTry);
                    }
                }
            });
            NoAdButton.onClick.RemoveAllListeners();
            NoAdButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                bool bought = GameEntry.PersistentData.GetNewPlayerGiftFlag();
                var noad = GameEntry.PersistentData.NoAdFlag();
                // The separate no-ad offer is sold only while neither the gift nor no-ad is owned.
                if (!bought && !noad)
                {
                    manager.BuyProduct("burger.tapper.freshgift.3");
                    manager.IAPTry.goods = "NoAD";
                    manager.SendEvent(SDKStatisticsEventType.IAPTry);
                }
            });
            UpdateNewPlayerUI();
            
            // Cooldown length: the table value is in hours and is converted to seconds, so a value
            // of 6 gives 6*60*60 = 21600. int.Parse throws if the value is not an integer.
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_FreeDiamonds_ColdTime");
            cdTime = 4 * 60 * 60;
            if (param != null)
            {
                cdTime = int.Parse(param.Value) * 60 * 60;
            }
            freeDiamondTime = GameEntry.PersistentData.GetFreeDiamondTime();
            // Rebuilds the countdown when the previous claim is still inside the cooldown.
            // Example: cdTime 14400 with 3600 s passed leaves 10800 s, so CounterDownTime shows
            // 03:00:00.
            if (freeDiamondTime != DateTime.MinValue)
            {
                var passed = (int)(DateTime.Now - freeDiamondTime).TotalSeconds;
                if (passed <= cdTime)
                {
                    CounterDownTime = new DateTime(2000, 1, 1);
                    CounterDownTime = CounterDownTime.AddSeconds(cdTime - passed);

                }
            }

            // The quantity shown in the free panel comes from the same row AdEvent uses to grant
            // diamonds. If that row is missing, the text keeps its prefab value.
            Text t = FreeDiamondPanel.GetComponentInChildren<Text>();
            param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_FreeDiamonds_Quantity");
            if (param != null)
            {
                t.text = param.Value;
            }
            UpdateFreeDiamondPanel();
            FreeDiamondButton.onClick.RemoveAllListeners();
            FreeDiamondButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                // An active slider means the cooldown is still running, so the click is ignored.
                // When an ad is shown, its result comes back through AdEvent.
                if (FreeDiamondCdSlider.gameObject.activeSelf)
                    return;
                manager.ShowRewardVideo(this, AdType.FreeDiamond);
            });

            DiamondButton1.onClick.RemoveAllListeners();
            DiamondButton2.onClick.RemoveAllListeners();
            DiamondButton3.onClick.RemoveAllListeners();
            DiamondButton4.onClick.RemoveAllListeners();
            // The sold-out state is set before the listeners are added, so a sold-out pack is
            // never clickable.
            UpdateDiamondStatus();
            DiamondButton1.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                DiamondButtonClicked(1);
            });
            DiamondButton2.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                DiamondButtonClicked(2);
            });
            DiamondButton3.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                DiamondButtonClicked(3);
            });
            DiamondButton4.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                DiamondButtonClicked(4);
            });

            DRDiamond[] diamonds = GameEntry.DataTable.GetDataTable<DRDiamond>().GetAllDataRows();
            // Pack counts and free badges are filled only when the table holds exactly four rows;
            // otherwise these texts keep their prefab values.
            if (diamonds.Length == 4)
            {
                DiamondCountText1.text = $"{diamonds[0].Base}";
                DiamondCountText2.text = $"{diamonds[1].Base}";
                DiamondCountText3.text = $"{diamonds[2].Base}";
                DiamondCountText4.text = $"{diamonds[3].Base}";
                if (diamonds[0].Free == 0)
                {
                    ImgDiamondFree1.gameObject.SetActive(false);
                }
                else
                {
                    ImgDiamondFree1.gameObject.SetActive(true);
                    DiamondFreeText1.text = $"{diamonds[0].Free}";
                }

                if (diamonds[1].Free == 0)
                {
                    ImgDiamondFree2.gameObject.SetActive(false);
                }
                else
                {
                    ImgDiamondFree2.gameObject.SetActive(true);
                    DiamondFreeText2.text = $"{diamonds[1].Free}";
                }

                if (diamonds[2].Free == 0)
                {
                    ImgDiamondFree3.gameObject.SetActive(false);
                }
                else
                {
                    ImgDiamondFree3.gameObject.SetActive(true);
                    DiamondFreeText3.text = $"{diamonds[2].Free}";
                }

                if (diamonds[3].Free == 0)
                {
                    ImgDiamondFree4.gameObject.SetActive(false);
                }
                else
                {
                    ImgDiamondFree4.gameObject.SetActive(true);
                    DiamondFreeText4.text = $"{diamonds[3].Free}";
                }
            }
            DRIAP iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.diamond.1");
            // A missing IAP row shows $0.00. The price is formatted with two decimals, so 4.99
            // becomes $4.99.
            DiamondPriceText1.text = $"${(iap != null ? iap.Price : 0f):F2}";
            iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.diamond.2");
            DiamondPriceText2.text = $"${(iap != null ? iap.Price : 0f):F2}";
            iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.diamond.3");
            DiamondPriceText3.text = $"${(iap != null ? iap.Price : 0f):F2}";
            iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.diamond.4");
            DiamondPriceText4.text = $"${(iap != null ? iap.Price : 0f):F2}";

            // The multiplier labels for the two managers come from the parameter table and are
            // shown with an x prefix.
            param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Shop_Manager_Lobby_Multiple");
            LobbyMultipleText.text = $"x{param.Value}";
            param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Shop_Manager_Night_Multiple");
            DutyMultipleText.text = $"x{param.Value}";
            iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.manager.1");
            LobbyPriceText.text = $"${iap.Price:F2}";
            iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                .GetDataRow(p => p.ProductId == "burger.tapper.manager.2");
            DutyPriceText.text = $"${iap.Price:F2}";

            // The ownership flags decide whether the manager buttons accept clicks. An owned
            // manager cannot be bought again because its button stays non-interactable.
            bool flag = GameEntry.PersistentData.GetLobbyFlag();
            if (flag)
            {
                ImgLobbyPossess.gameObject.SetActive(true);
                LobbyButton.interactable = false;
            }
            else
            {
                LobbyButton.interactable = true;
                LobbyButton.onClick.RemoveAllListeners();
                LobbyButton.onClick.AddListener(() =>
                {
                    GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                    manager.BuyProduct("burger.tapper.manager.1");
                    manager.IAPTry.goods = "lobbyManager";
                    manager.SendEvent(SDKStatisticsEventType.IAPTry);
                });
            }

            flag = GameEntry.PersistentData.GetDutyFlag();
            if (flag)
            {
                ImgDutyPossess.gameObject.SetActive(true);
                DutyButton.interactable = false;
            }
            else
            {
                ImgDutyPossess.gameObject.SetActive(false);
                DutyButton.interactable = true;
                DutyButton.onClick.RemoveAllListeners();
                DutyButton.onClick.AddListener(() =>
                {
                    GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                    manager.BuyProduct("burger.tapper.manager.2");
                    manager.IAPTry.goods = "dutyManager";
                    manager.SendEvent(SDKStatisticsEventType.IAPTry);
                });
            }

            // Each Init method connects its buttons once, and each Update method then refreshes
            // texts from the current stored state. The Update methods are called again after every
            // purchase.
            InitEarningPanel();
            InitSuperBurgerPanel();
            UpdateSuperBurgerPanel();
            InitVipLevelPanel();
            UpdateVipLevelPanel();
            InitBuyCoinPanel();
            UpdateCoinPanel();

            // Tab switch: the selected page is shown, its button gets the active colors, and the
            // other button gets the inactive colors.
            SelectedButton.onClick.RemoveAllListeners();
            SelectedButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                SelectedPanel.gameObject.SetActive(true);
                SelectedButton.GetComponent<Image>().color = new Color(241/255f, 106/255f, 28/255f, 1);
                SelectedButton.transform.Find("Image_Color").gameObject.GetComponent<Image>().color = new Color(1f, 183/255f, 27/255f, 1);
                SelectedButton.GetComponentInChildren<Text>().color = Color.white;
                ShopPanel.gameObject.SetActive(false);
                Color color;
                ColorUtility.TryParseHtmlString("#a96421", out color);
                ShopButton.GetComponent<Image>().color = color;
                ColorUtility.TryParseHtmlString("#dd9f3e", out color);
                ShopButton.transform.Find("Image_Color").gameObject.GetComponent<Image>().color = color;
                ColorUtility.TryParseHtmlString("#FFD087", out color);
                ShopButton.GetComponentInChildren<Text>().color = color;
            });
            ShopButton.onClick.RemoveAllListeners();
            ShopButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                SelectedPanel.gameObject.SetActive(false);
                ShopPanel.gameObject.SetActive(true);
                Color color;
                ColorUtility.TryParseHtmlString("#a96421", out color);
                SelectedButton.GetComponent<Image>().color = color;
                ColorUtility.TryParseHtmlString("#dd9f3e", out color);
                SelectedButton.transform.Find("Image_Color").gameObject.GetComponent<Image>().color = color;
                ColorUtility.TryParseHtmlString("#FFD087", out color);
                SelectedButton.GetComponentInChildren<Text>().color = color;
                ShopButton.GetComponent<Image>().color = new Color(241/255f, 106/255f, 28/255f, 1);
                ShopButton.transform.Find("Image_Color").gameObject.GetComponent<Image>().color = new Color(1f, 183/255f, 27/255f, 1);
                
                ShopButton.GetComponentInChildren<Text>().color = Color.white;

                // Earning state depends on the clock, so it is recomputed every time the shop tab
                // is shown.
                UpdateEarningPanel();
            });
            
            // Coin gains made elsewhere while the shop is open are animated in the header through
            // OnBurgerOut.
            GameEntry.Event.Subscribe(BurgerOutEvent.EventId, OnBurgerOut);
            
            // The effects load asynchronously, so coinEffect and diamondEffect may still be null
            // when a purchase completes.
            GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("P_GetReward_Coin"),
                new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    // A load that completes after the shop closed makes no effect.
                    if (Available)
                    {
                        coinEffect = Instantiate(asset as GameObject);
                    }
                }));
            GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("P_GetReward_Diamond"),
                new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                {
                    if (Available)
                    {
                        diamondEffect = Instantiate(asset as GameObject);
                    }
                }));
        }

        /// <summary>
        /// Marks each diamond pack sold out once its stored purchase count reaches the row's Times
        /// limit. For example, with Times 1 and one earlier purchase, the button is disabled and
        /// the sold-out panel shows. Indexes the first four diamond rows; OnBoughtEvent calls this
        /// after every pack purchase.
        /// </summary>
        private void UpdateDiamondStatus()
        {
            DRDiamond[] diamonds = GameEntry.DataTable.GetDataTable<DRDiamond>().GetAllDataRows();
            int times = GameEntry.PersistentData.GetBuyDiamondTimes(0);
            if (times >= diamonds[0].Times)
            {
                DiamondButton1.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(true);
                DiamondButton1.interactable = false;
            }
            else
            {
                DiamondButton1.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(false);
                DiamondButton1.interactable = true;
            }

            times = GameEntry.PersistentData.GetBuyDiamondTimes(1);
            if (times >= diamonds[1].Times)
            {
                DiamondButton2.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(true);
                DiamondButton2.interactable = false;
            }
            else
            {
                DiamondButton2.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(false);
                DiamondButton2.interactable = true;
            }

            times = GameEntry.PersistentData.GetBuyDiamondTimes(2);
            if (times >= diamonds[2].Times)
            {
                DiamondButton3.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(true);
                DiamondButton3.interactable = false;
            }
            else
            {
                DiamondButton3.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(false);
                DiamondButton3.interactable = true;
            }

            times = GameEntry.PersistentData.GetBuyDiamondTimes(3);
            if (times >= diamonds[3].Times)
            {
                DiamondButton4.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(true);
                DiamondButton4.interactable = false;
            }
            else
            {
                DiamondButton4.gameObject.transform.Find("Panel_Status/Panel_SoldOut").gameObject.SetActive(false);
                DiamondButton4.interactable = true;
            }
        }

        /// <summary>
        /// Decides whether today's free-diamond claims are used up. The panel counts as sold out
        /// only when the stored claim count has reached the daily maximum and the last claim passes
        /// the same-day checks. If the maximum was reached on an earlier day, the count is reset to
        /// 0 and claiming resumes. The cooldown slider is handled separately in OnUpdate.
        /// </summary>
        private void UpdateFreeDiamondPanel()
        {
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>()
                .GetDataRow(p => p.Name == "Shop_FreeDiamonds_TimePerDay");
            int maxTimes = int.Parse(param.Value);
            DateTime lastObtainTime = GameEntry.PersistentData.GetFreeDiamondTime();
            Transform getPanel = FreeDiamondButton.gameObject.transform.Find("Image_BG/Panel_Get");
            Transform txtMore = FreeDiamondButton.gameObject.transform.Find("Image_BG/Text_More");
            bool soldOut = false;
            // MinValue means no claim was ever stored, so the button stays available.
            if (lastObtainTime != DateTime.MinValue)
            {
                int times = GameEntry.PersistentData.GotFreeDiamondTimes();
                if (times >= maxTimes)
                {
                    if (lastObtainTime.Day == DateTime.Now.Day && (DateTime.Now - lastObtainTime).Hours < 24)
                    {
                        soldOut = true;
                    }
                    else
                    {
                        GameEntry.PersistentData.SetGotFreeDiamondTimes(0);
                    }
                }
            }

            // When sold out, the get panel is hidden and the more text is shown in its place.
            if (soldOut)
            {
                getPanel.gameObject.SetActive(false);
                txtMore.gameObject.SetActive(true);
                FreeDiamondButton.interactable = false;
            }
            else
            {
                getPanel.gameObject.SetActive(true);
                txtMore.gameObject.SetActive(false);
                FreeDiamondButton.interactable = true;
            }
        }

        /// <summary>
        /// Connects the two coin packs bought with diamonds. A click reads the cost from the price
        /// text written by UpdateCoinPanel and sends a DiamondTry statistic. If the player has
        /// enough diamonds, it sends DiamondSuccess, grants the cached coin amount, spends the
        /// diamonds, records the purchase and refreshes the prices.
        /// </summary>
        private void InitBuyCoinPanel()
        {
            LowCoinButton.onClick.RemoveAllListeners();
            LowCoinButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                int diamonds = GameEntry.PersistentData.GetDiamondCount();
                // The cost is taken from the displayed price, so UpdateCoinPanel must first have
                // set that text to a plain integer.
                int costDiamonds = int.Parse(LowCoinPriceText.text);
                // Both statistic records are filled before anything is sent, so the success event,
                // if sent, carries the same goods, level and diamond count as the try.
                manager.DiamondTry.goods = "coinLow";
                manager.DiamondSuccess.goods = "coinLow";
                manager.DiamondTry.level = GameEntry.PersistentData.GetPlayerLevel();
                manager.DiamondSuccess.level = manager.DiamondTry.level;
                manager.DiamondTry.diamond = diamonds;
                manager.DiamondSuccess.diamond = diamonds;
                manager.SendEvent(SDKStatisticsEventType.DiamondTry);
                if (diamonds >= costDiamonds)
                {
                    manager.SendEvent(SDKStatisticsEventType.DiamondSuccess);
                    BigInteger coins = GameEntry.PersistentData.GetCoinCount();
                    PlaySound(11);
                    // Passing false makes AddCoins store the new total itself, because nothing
                    // else saves these coins.
                    AddCoins(lowCoinRate, false);
                    // The effect may not have finished loading; the coins are granted either way.
                    if (coinEffect != null)
                    {
                        coinEffect.transform.SetParent(transform, false);
                        coinEffect.transform.position = LowCoinButton.transform.position;
                        ParMove pm = coinEffect.GetComponent<ParMove>();
                        pm.Play(CoinText.gameObject.GetComponentInChildren<Image>().rectTransform);
                    }
                    AddDiamond(-costDiamonds);
                    // Raises the stored purchase count for the low pack, which UpdateCoinPanel
                    // uses to pick the next price tier.
                    GameEntry.PersistentData.BuyCoins(false);
                    UpdateCoinPanel();
                    // This form receives true together with a coin amount; the diamond rewards in
                    // this file pass false.
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, new ObjectPair(true, lowCoinRate));
                }
                else
                {
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughDiamonds");
                }
            });
            HighCoinButton.onClick.RemoveAllListeners();
            HighCoinButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                int diamonds = GameEntry.PersistentData.GetDiamondCount();
                int costDiamonds = int.Parse(HighCoinPriceText.text);
                manager.DiamondTry.goods = "coinHigh";
                manager.DiamondSuccess.goods = "coinHigh";
                manager.DiamondTry.level = GameEntry.PersistentData.GetPlayerLevel();
                manager.DiamondSuccess.level = manager.DiamondTry.level;
                manager.DiamondTry.diamond = diamonds;
                manager.DiamondSuccess.diamond = diamonds;
                manager.SendEvent(SDKStatisticsEventType.DiamondTry);
                if (diamonds >= costDiamonds)
                {
                    manager.SendEvent(SDKStatisticsEventType.DiamondSuccess);
                    BigInteger coins = GameEntry.PersistentData.GetCoinCount();
                    PlaySound(11);
                    if (coinEffect != null)
                    {
                        coinEffect.transform.SetParent(transform, false);
                        coinEffect.transform.position = HighCoinButton.transform.position;
                        ParMove pm = coinEffect.GetComponent<ParMove>();
                        pm.Play(CoinText.gameObject.GetComponentInChildren<Image>().rectTransform);
                    }
                    AddCoins(highCoinRate, false);
                    AddDiamond(-costDiamonds);
                    GameEntry.PersistentData.BuyCoins(true);
                    UpdateCoinPanel();
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, new ObjectPair(true, highCoinRate));
                }
                else
                {
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughDiamonds");
                }
            });
        }

        /// <summary>
        /// Counts the diamond header from orgDiamond to orgDiamond + diff over duration seconds. A
        /// zero diff just writes the value and stops; a positive diff also plays the zoom
        /// animation. Both Lerp branches work out to time / duration, so the value moves in a
        /// straight line toward the target. Example: orgDiamond 100 and diff -40 show 100 +
        /// (int)(-20) = 80 at the halfway point.
        /// </summary>
        IEnumerator AddDiamondCo(float duration, int orgDiamond, int diff)
        {
            float time = 0f;
            bool increase = true;
            if (diff < 0)
            {
                increase = false;
            }
            else if (diff == 0)
            {
                DiamondText.text = orgDiamond.ToString();
                yield break;
            }
            else
            {
                UIExtension.PlayDiamondAnimation(DiamondText.GetComponentInChildren<Image>(), "Coin_Zoom");
            }

            // time can pass duration on the last frame, so the values written inside the loop are
            // not exact. The line after the loop always writes the final total.
            while (time < duration)
            {
                time += Time.deltaTime;
                float f;
                if (increase)
                {
                    f = Mathf.Lerp(0f, 1f, time / duration);
                }
                else
                {
                    f = Mathf.Lerp(1f, 0f, 1.0f - time / duration);
                }
                int n = (int)(diff * f);
                DiamondText.text = (orgDiamond + n).ToString();
                yield return new WaitForEndOfFrame();
            }
            DiamondText.text = (orgDiamond + diff).ToString();
        }

        /// <summary>
        /// Central diamond update. It reads the stored count, starts the header animation from it,
        /// then saves the new total and fires DiamondChanged. The read must come before the save so
        /// the animation starts from the old value. A negative diff spends diamonds, and the
        /// callers check affordability before calling.
        /// </summary>
        private void AddDiamond(int diff)
        {
            var orgDiamond = GameEntry.PersistentData.GetDiamondCount();
            // Stopping the previous coroutine keeps two animations from writing to DiamondText at
            // once. The new one starts from the stored value, so the final number is still
            // correct.
            if (diamondCoroutine != null)
            {
                StopCoroutine(diamondCoroutine);
            }

            if (diff > 0)
            {
                PlaySound(Constant.Sound.GotDiamond);
            }
            diamondCoroutine = StartCoroutine(AddDiamondCo(0.5f, orgDiamond, diff));
            GameEntry.PersistentData.SetDiamondCount(orgDiamond + diff);
            CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
            eventArg.EventType = CommonEventType.DiamondChanged;
            GameEntry.Event.Fire(this, eventArg);
        }

        /// <summary>
        /// Coin version of AddDiamondCo, using BigInteger. The progress fraction is turned into a
        /// whole percent before scaling because a BigInteger cannot be multiplied by a float.
        /// Example: diff 250 at time/duration 0.5 gives f = 50 and n = 250*50/100 = 125. The shown
        /// value therefore moves in 1% steps.
        /// </summary>
        IEnumerator AddCoinsCo(float duration, BigInteger orgCoin, BigInteger diff)
        {
            float time = 0f;
            bool increase = true;
            if (diff < 0)
            {
                increase = false;
            } else if (diff == 0)
            {
                CoinText.text = orgCoin.CustomString();
                yield break;
            }
            else
            {
                UIExtension.PlayCoinAnimation(CoinText.GetComponentInChildren<Image>(), "Coin_Zoom");
            }
            while (time < duration)
            {
                time += Time.deltaTime;
                int f;
                if (increase)
                {
                    f = (int)(Mathf.Lerp(0f, 1f, time / duration)*100);
                }
                else
                {
                    f = (int)(Mathf.Lerp(1f, 0f, 1.0f - time / duration)*100);
                }
                BigInteger n = diff * f / 100;
                CoinText.text = (orgCoin + n).CustomString();
                yield return new WaitForEndOfFrame();
            }

            CoinText.text = (orgCoin + diff).CustomString();
        }
        
        /// <summary>
        /// Animates a coin change and, when saved is false, also stores it. When saved is true, the
        /// stored count is assumed to already include diff, so diff is subtracted to find where the
        /// animation starts: stored 1000 and diff 200 animate from 800 to 1000. When saved is
        /// false, stored 1000 and diff 200 save 1200 and animate from 1000 to 1200.
        /// </summary>
        private void AddCoins(BigInteger diff, bool saved = true)
        {
            var orgCoin = GameEntry.PersistentData.GetCoinCount();
            if (saved)
            {
                orgCoin -= diff;
            }
            else
            {
                GameEntry.PersistentData.SetCoinCount(orgCoin + diff);
                // The event is fired only when this method itself wrote the total.
                CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                eventArg.EventType = CommonEventType.CoinsSpent;
                GameEntry.Event.Fire(this, eventArg);
            }

            if (coinCoroutine != null)
            {
                StopCoroutine(coinCoroutine);
            }
            coinCoroutine = StartCoroutine(AddCoinsCo(0.5f, orgCoin, diff));
        }

        /// <summary>
        /// Refreshes both coin packs: the diamond price comes from the purchase count and the coin
        /// amount from the player's level. The count is capped at 2 and used as an index into a
        /// comma-separated price list, so the list needs at least three entries. Example: list
        /// 10,20,30 with five earlier purchases picks index 2, a price of 30.
        /// </summary>
        private void UpdateCoinPanel()
        {
            int times = GameEntry.PersistentData.GetBuyCoinsTimes(false);
            if (times > 2)
            {
                times = 2;
            }
            DRParam param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_BuyCoins_Less");
            string[] costs = param.Value.Split(',');
            int cost = int.Parse(costs[times]);
            LowCoinPriceText.text = $"{cost}";
            times = GameEntry.PersistentData.GetBuyCoinsTimes(true);
            if (times > 2)
            {
                times = 2;
            }
            param = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_BuyCoins_More");
            costs = param.Value.Split(',');
            cost = int.Parse(costs[times]);
            
            HighCoinPriceText.text = $"{cost}";
            int playerLv = GameEntry.PersistentData.GetPlayerLevel();
            // A level beyond the coin table falls back to the row with the highest Id, so high
            // levels keep the last defined amounts.
            DRCoin dr = GameEntry.DataTable.GetDataTable<DRCoin>().GetDataRow(playerLv);
            if (dr == null)
            {
                dr = GameEntry.DataTable.GetDataTable<DRCoin>().GetAllDataRows().OrderBy(p => p.Id).Last();
            }
            LowCoinText.text = dr.Lower.CustomString();
            HighCoinText.text = dr.Higher.CustomString();
            // The buttons grant these cached amounts, so the payout always matches the texts just
            // shown.
            lowCoinRate = dr.Lower;
            highCoinRate = dr.Higher;
        }

        /// <summary>
        /// Connects the super burger upgrade. A click loads the current level row and its next
        /// level; at max level (NextLevel is null) nothing is bought. Otherwise it sends
        /// DiamondTry, and if the player has enough diamonds it stores level + 1, spends the next
        /// level's cost, fires SuperBurgerLevelUp and shows a tip with the next level's quantity.
        /// </summary>
        private void InitSuperBurgerPanel()
        {
            SuperBurgerButton.onClick.RemoveAllListeners();
            SuperBurgerButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                int sbLevel = GameEntry.PersistentData.GetSuperBurgerLevel();
                DRSuperBurgerLevel currLevelData = GameEntry.DataTable.GetDataTable<DRSuperBurgerLevel>().GetDataRow(sbLevel);
                DRSuperBurgerLevel nextLevel = currLevelData.NextLevel();
                if (nextLevel != null)
                {
                    int diamonds = GameEntry.PersistentData.GetDiamondCount();
                    manager.DiamondTry.goods = "SuperBurger";
                    manager.DiamondTry.level = GameEntry.PersistentData.GetPlayerLevel();
                    manager.DiamondTry.diamond = diamonds;
                    manager.DiamondSuccess.goods = "SuperBurger";
                    manager.DiamondSuccess.level = manager.DiamondTry.level;
                    manager.DiamondSuccess.diamond = diamonds;
                    manager.SendEvent(SDKStatisticsEventType.DiamondTry);
                    if (diamonds >= nextLevel.Cost)
                    {
                        manager.SendEvent(SDKStatisticsEventType.DiamondSuccess);
                        GameEntry.PersistentData.SetSuperBurgerLevel(sbLevel+1);
                        AddDiamond(-nextLevel.Cost);
                        CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                        eventArg.EventType = CommonEventType.SuperBurgerLevelUp;
                        GameEntry.Event.Fire(this, eventArg);

                        string sbLocalizedString = LocalizeFormatHelper.GetLocalizedString("Shop_Tips_SuperBurger");
                        string sbTip = LocalizeFormatHelper.FormatValue(sbLocalizedString, nextLevel.Quantity);
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, sbTip);
                    }
                    else
                    {
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughDiamonds");
                    }
                }
                // Runs after every click, whether or not anything was bought, so the panel always
                // reflects the stored level.
                UpdateSuperBurgerPanel();
            });
        }

        /// <summary>
        /// Shows the current and next super burger levels with their icons, plus the next level's
        /// cost. At max level the arrow and lower image are hidden, the higher image shows the
        /// current icon and level, and the button is disabled. Icons load asynchronously and are
        /// assigned when each load finishes.
        /// </summary>
        private void UpdateSuperBurgerPanel()
        {
            int sbLevel = GameEntry.PersistentData.GetSuperBurgerLevel();
            DRSuperBurgerLevel currLevelData = GameEntry.DataTable.GetDataTable<DRSuperBurgerLevel>().GetDataRow(sbLevel);
            DRSuperBurgerLevel nextLevelData = currLevelData.NextLevel();
            string lvString = LocalizeFormatHelper.GetLocalizedString("Level_LV");
            if (nextLevelData == null)
            {
                ImgSuperBurgerArrow.gameObject.SetActive(false);
                ImgSuperBurgerLower.gameObject.SetActive(false);
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(currLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgSuperBurgerHigher.sprite = asset as Sprite;
                    }));
                SuperBurgerButton.interactable = false;
                ImgMaxPanel.gameObject.SetActive(true);
                SuperBurgerLevelHigher.text = LocalizeFormatHelper.FormatValue(lvString, currLevelData.Id);
            }
            else
            {
                ImgSuperBurgerArrow.gameObject.SetActive(true);
                ImgSuperBurgerLower.gameObject.SetActive(true);
                SuperBurgerButton.interactable = true;
                ImgMaxPanel.gameObject.SetActive(false);
                SuperBurgerLevelLower.text = LocalizeFormatHelper.FormatValue(lvString, currLevelData.Id);
                SuperBurgerLevelHigher.text = LocalizeFormatHelper.FormatValue(lvString, nextLevelData.Id);
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(currLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgSuperBurgerLower.sprite = asset as Sprite;
                    }));
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(nextLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgSuperBurgerHigher.sprite = asset as Sprite;
                    }));
                SuperBurgerPrice.text = $"{nextLevelData.Cost}";
            }
        }

        /// <summary>
        /// Same flow as the super burger upgrade, applied to the VIP level. After a successful
        /// purchase it also sends a VipCustomer statistic carrying the new level.
        /// </summary>
        private void InitVipLevelPanel()
        {
            VipLevelButton.onClick.RemoveAllListeners();
            VipLevelButton.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                int vipLevel = GameEntry.PersistentData.GetVipLevel();
                DRVipLevel currLevelData = GameEntry.DataTable.GetDataTable<DRVipLevel>().GetDataRow(vipLevel);
                DRVipLevel nextLevel = currLevelData.NextLevel();
                if (nextLevel != null)
                {
                    int diamonds = GameEntry.PersistentData.GetDiamondCount();
                    manager.DiamondTry.goods = "Vip";
                    manager.DiamondTry.level = GameEntry.PersistentData.GetPlayerLevel();
                    manager.DiamondTry.diamond = diamonds;
                    manager.DiamondSuccess.goods = "Vip";
                    manager.DiamondSuccess.level = manager.DiamondTry.level;
                    manager.DiamondSuccess.diamond = diamonds;
                    manager.SendEvent(SDKStatisticsEventType.DiamondTry);
                    if (diamonds >= nextLevel.Cost)
                    {
                        manager.SendEvent(SDKStatisticsEventType.DiamondSuccess);
                        GameEntry.PersistentData.SetVipLevel(vipLevel+1);
                        AddDiamond(-nextLevel.Cost);
                        CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                        eventArg.EventType = CommonEventType.VipLevelUp;
                        GameEntry.Event.Fire(this, eventArg);

                        string sbLocalizedString = LocalizeFormatHelper.GetLocalizedString("Shop_Tips_Vip");
                        string sbTip = LocalizeFormatHelper.FormatValue(sbLocalizedString, nextLevel.Quantity);
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, sbTip);
                        manager.VipCustomer.lv = vipLevel + 1;
                        manager.VipCustomer.level = GameEntry.PersistentData.GetPlayerLevel();
                        manager.SendEvent(SDKStatisticsEventType.VipCustomer);
                    }
                    else
                    {
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughDiamonds");
                    }
                }
                UpdateVipLevelPanel();
            });
        }

        /// <summary>
        /// VIP version of UpdateSuperBurgerPanel, with the same max-level handling.
        /// </summary>
        private void UpdateVipLevelPanel()
        {
            int vipLevel = GameEntry.PersistentData.GetVipLevel();
            DRVipLevel currLevelData = GameEntry.DataTable.GetDataTable<DRVipLevel>().GetDataRow(vipLevel);
            DRVipLevel nextLevelData = currLevelData.NextLevel();
            string lvString = LocalizeFormatHelper.GetLocalizedString("Level_LV");
            if (nextLevelData == null)
            {
                ImgVipArrow.gameObject.SetActive(false);
                ImgVipLower.gameObject.SetActive(false);
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(currLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgVipHigher.sprite = asset as Sprite;
                    }));
                VipLevelButton.interactable = false;
                ImgVipMaxPanel.gameObject.SetActive(true);
                VipHigherText.text = LocalizeFormatHelper.FormatValue(lvString, currLevelData.Id);
            }
            else
            {
                ImgVipArrow.gameObject.SetActive(true);
                ImgVipLower.gameObject.SetActive(true);
                VipLevelButton.interactable = true;
                ImgVipMaxPanel.gameObject.SetActive(false);
                VipLowerText.text = LocalizeFormatHelper.FormatValue(lvString, currLevelData.Id);
                VipHigherText.text = LocalizeFormatHelper.FormatValue(lvString, nextLevelData.Id);
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(currLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgVipLower.sprite = asset as Sprite;
                    }));
                GameEntry.Resource.LoadAsset(AssetUtility.GetUITextureAssets(nextLevelData.Icon), typeof(Sprite), new LoadAssetCallbacks(
                    (assetName, asset, duration, userData) =>
                    {
                        ImgVipHigher.sprite = asset as Sprite;
                    }));
                VipPriceText.text = $"{nextLevelData.Cost}";
            }
        }

        /// <summary>
        /// Sets up the four timed earning boosts. First it hides the whole earning group while a
        /// stored ad earning is still running. That pair holds a duration in seconds and a start
        /// time, so duration 1800 started 600 s ago is still running. Then, only if the earning
        /// table has exactly four rows, it fills in costs, durations in minutes and multiplier
        /// labels, and connects the buttons.
        /// </summary>
        private void InitEarningPanel()
        {
            ObjectPair adEarning = GameEntry.PersistentData.GetAdEarning();
            bool adEarningRunning = false;
            if (adEarning != null)
            {
                DateTime takenTime = (DateTime)adEarning.Second;
                int duration = (int)adEarning.First;
                if ((DateTime.Now - takenTime).TotalSeconds < duration)
                {
                    adEarningRunning = true;
                }
            }
            if (adEarningRunning)
            {
                EarningButton1.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                EarningButton1.transform.parent.gameObject.SetActive(true);
            }
            
            DREarning[] earnings = GameEntry.DataTable.GetDataTable<DREarning>().GetAllDataRows();
            // Without exactly four rows, the texts and button listeners are left untouched.
            if (earnings.Length != 4)
            {
                return;
            }

            EarningCostText1.text = $"{earnings[0].DiamondCost}";
            EarningCostText2.text = $"{earnings[1].DiamondCost}";
            EarningCostText3.text = $"{earnings[2].DiamondCost}";
            EarningCostText4.text = $"{earnings[3].DiamondCost}";
            // The disable masks repeat each cost so it stays visible while a boost is running and
            // the buttons are masked.
            Text txt = ImgDisableMask1.GetComponentInChildren<Text>();
            txt.text = EarningCostText1.text;
            txt = ImgDisableMask2.GetComponentInChildren<Text>();
            txt.text = EarningCostText2.text;
            txt = ImgDisableMask3.GetComponentInChildren<Text>();
            txt.text = EarningCostText3.text;
            txt = ImgDisableMask4.GetComponentInChildren<Text>();
            txt.text = EarningCostText4.text;
            EarningTimeText1.text = $"{earnings[0].Time} min";
            EarningTimeText2.text = $"{earnings[1].Time} min";
            EarningTimeText3.text = $"{earnings[2].Time} min";
            EarningTimeText4.text = $"{earnings[3].Time} min";
            string facLocalizedString = LocalizeFormatHelper.GetLocalizedString("Shop_Income");
            EarningFacText1.text = LocalizeFormatHelper.FormatValue(facLocalizedString, earnings[0].Multiple);
            EarningFacText2.text = LocalizeFormatHelper.FormatValue(facLocalizedString, earnings[1].Multiple);
            EarningFacText3.text = LocalizeFormatHelper.FormatValue(facLocalizedString, earnings[2].Multiple);
            EarningFacText4.text = LocalizeFormatHelper.FormatValue(facLocalizedString, earnings[3].Multiple);
            
            EarningButton1.onClick.RemoveAllListeners();
            EarningButton1.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                BuyEarning(1);
            });
            EarningButton2.onClick.RemoveAllListeners();
            EarningButton2.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                BuyEarning(2);
            });
            EarningButton3.onClick.RemoveAllListeners();
            EarningButton3.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                BuyEarning(3);
            });
            EarningButton4.onClick.RemoveAllListeners();
            EarningButton4.onClick.AddListener(() =>
            {
                GameEntry.Sound.PlaySound(Constant.Sound.ButtonTap);
                BuyEarning(4);
            });
        }

        /// <summary>
        /// Buys earning boost 1 to 4, mapped to table ids 11, 12, 21 and 22; any other index is
        /// treated as 4. If the player has enough diamonds, it stores the earning id, spends the
        /// cost, shows a tip with the multiplier and minutes, and fires TmpEarningBought.
        /// UpdateEarningPanel later reads the stored id back together with a start time. The panel
        /// is refreshed in both cases.
        /// </summary>
        private void BuyEarning(int index)
        {
            int earningId = 0;
            if (index == 1)
            {
                earningId = 11;
                manager.DiamondTry.goods = "earning11";
                manager.DiamondSuccess.goods = "earning11";
            }
            else if (index == 2)
            {
                earningId = 12;
                manager.DiamondTry.goods = "earning12";
                manager.DiamondSuccess.goods = "earning12";
            }
            else if (index == 3)
            {
                earningId = 21;
                manager.DiamondTry.goods = "earning21";
                manager.DiamondSuccess.goods = "earning21";
            }
            else
            {
                earningId = 22;
                manager.DiamondTry.goods = "earning22";
                manager.DiamondSuccess.goods = "earning22";
            }
            DREarning dr = GameEntry.DataTable.GetDataTable<DREarning>().GetDataRow(earningId);
            int diamonds = GameEntry.PersistentData.GetDiamondCount();
            manager.DiamondTry.level = GameEntry.PersistentData.GetPlayerLevel();
            manager.DiamondTry.diamond = diamonds;
            manager.DiamondSuccess.level = manager.DiamondTry.level;
            manager.DiamondSuccess.diamond = diamonds;
            manager.SendEvent(SDKStatisticsEventType.DiamondTry);
            // Not enough diamonds: only the DiamondTry statistic is sent.
            if (dr.DiamondCost > diamonds)
            {
                UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Tips_NotEnoughDiamonds");
            }
            else
            {
                manager.SendEvent(SDKStatisticsEventType.DiamondSuccess);
                GameEntry.PersistentData.SetEarningData(earningId);
                AddDiamond(-1*dr.DiamondCost);
                string localizedString = LocalizeFormatHelper.GetLocalizedString("Shop_Tips_Earning");
                string earningString = LocalizeFormatHelper.FormatValue(localizedString, dr.Multiple, dr.Time);
                UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, earningString);
                CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                eventArg.EventType = CommonEventType.TmpEarningBought;
                GameEntry.Event.Fire(this, eventArg);
            }
            UpdateEarningPanel();
        }

        /// <summary>
        /// Locks or unlocks all four earning buttons. A boost counts as running until more minutes
        /// than the row's Time have passed since it was stored; with Time 30, the buttons unlock
        /// after 31 minutes. While a boost runs, all buttons are masked and disabled, and only the
        /// matching operating text is shown and replayed.
        /// </summary>
        private void UpdateEarningPanel()
        {
            ObjectPair earningData = GameEntry.PersistentData.GetEarningData();
            bool noEarningRunning = false;
            int id = 0;
            if (earningData == null)
            {
                noEarningRunning = true;
            }
            else
            {
                DateTime takenTime = (DateTime)earningData.Second;
                id = (int)earningData.First;
                DREarning dr = GameEntry.DataTable.GetDataTable<DREarning>().GetDataRow(id);
                if ((DateTime.Now - takenTime).TotalMinutes > dr.Time)
                {
                    noEarningRunning = true;
                }
            }
            if (noEarningRunning)
            {
                ImgDisableMask1.gameObject.SetActive(false);
                ImgDisableMask2.gameObject.SetActive(false);
                ImgDisableMask3.gameObject.SetActive(false);
                ImgDisableMask4.gameObject.SetActive(false);
                EarningButton1.interactable = true;
                EarningButton2.interactable = true;
                EarningButton3.interactable = true;
                EarningButton4.interactable = true;
                OperatingText1.gameObject.SetActive(false);
                OperatingText2.gameObject.SetActive(false);
                OperatingText3.gameObject.SetActive(false);
                OperatingText4.gameObject.SetActive(false);
            }
            else
            {
                ImgDisableMask1.gameObject.SetActive(true);
                ImgDisableMask2.gameObject.SetActive(true);
                ImgDisableMask3.gameObject.SetActive(true);
                ImgDisableMask4.gameObject.SetActive(true);
                EarningButton1.interactable = false;
                EarningButton2.interactable = false;
                EarningButton3.interactable = false;
                EarningButton4.interactable = false;
                // All operating texts are hidden first so that only the running boost's label ends
                // up visible.
                OperatingText1.gameObject.SetActive(false);
                OperatingText2.gameObject.SetActive(false);
                OperatingText3.gameObject.SetActive(false);
                OperatingText4.gameObject.SetActive(false);
                if (id == 11)
                {
                    OperatingText1.gameObject.SetActive(true);
                    var animator = OperatingText1.gameObject.GetComponent<DOTweenAnimation>();
                    animator.DORestartById("Text_In");
                }
                else if (id == 12)
                {
                    OperatingText2.gameObject.SetActive(true);
                    var animator = OperatingText2.gameObject.GetComponent<DOTweenAnimation>();
                    animator.DORestartById("Text_In");
                } else if (id == 21)
                {
                    OperatingText3.gameObject.SetActive(true);
                    var animator = OperatingText3.gameObject.GetComponent<DOTweenAnimation>();
                    animator.DORestartById("Text_In");
                }
                else
                {
                    // Any id other than 11, 12 or 21 shows the fourth label.
                    OperatingText4.gameObject.SetActive(true);
                    var animator = OperatingText4.gameObject.GetComponent<DOTweenAnimation>();
                    animator.DORestartById("Text_In");
                }
            }
        }

        /// <summary>
        /// Starts a real-money diamond pack purchase. The reward is granted later in OnBoughtEvent,
        /// not here. The index sets the product id and the goods name for the try statistic.
        /// </summary>
        private void DiamondButtonClicked(int index)
        {
            string productId = null;
            switch (index)
            {
                case 1:
                    productId = "burger.tapper.diamond.1";
                    manager.IAPTry.goods = "diamond1";
                    break;
                case 2:
                    productId = "burger.tapper.diamond.2";
                    manager.IAPTry.goods = "diamond2";
                    break;
                case 3:
                    productId = "burger.tapper.diamond.3";
                    manager.IAPTry.goods = "diamond3";
                    break;
                case 4:
                    productId = "burger.tapper.diamond.4";
                    manager.IAPTry.goods = "diamond4";
                    break;
                default:
                    break;
            }

            manager.BuyProduct(productId);
            manager.SendEvent(SDKStatisticsEventType.IAPTry);
        }

        /// <summary>
        /// Shows the gift's diamond tip, waits 0.3 seconds, then shows the no-ad tip, so the two
        /// messages open one after the other.
        /// </summary>
        private IEnumerator TipNewPlayerGiftCo(int diamond)
        {
            UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, new ObjectPair(false, diamond));
            yield return new WaitForSeconds(0.3f);
            UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Shop_Tips_RemoveAD");
        }

        /// <summary>
        /// Handles asynchronous purchase results. On success, the event data is parsed as
        /// PurchaseData JSON and dispatched by product id. Each branch grants its reward, updates
        /// stored flags, refreshes its panel and sends IAPSuccess. On failure, the event data
        /// itself is shown as the tip text.
        /// </summary>
        private void OnBoughtEvent(object sender, GameEventArgs e)
        {
            ProductBoughtArgs pArgs = (ProductBoughtArgs)e;
            if (pArgs.Success)
            {
                PurchaseData data = JsonUtility.FromJson<PurchaseData>(pArgs.EventData);
                string pId = data.productId;
                // Both gift products set the gift flag, but only the first also grants no-ad.
                // Their diamond amounts come from parameter rows 25 and 26, the same rows
                // UpdateNewPlayerUI displays.
                if (pId == "burger.tapper.freshgift.1" || pId == "burger.tapper.freshgift.2")
                {
                    if (pId == "burger.tapper.freshgift.1")
                    {
                        manager.IAPSuccess.goods = "newGift";
                        DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(25);
                        // The tip coroutine and AddDiamond use the same parsed amount; the
                        // coroutine opens its second tip after a delay.
                        StartCoroutine(TipNewPlayerGiftCo(int.Parse(dr.Value)));
                        AddDiamond(int.Parse(dr.Value));
                        GameEntry.PersistentData.SetNoAdFlag(true);
                    }
                    else
                    {
                        manager.IAPSuccess.goods = "newDiamondGift";
                        DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(26);
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, new ObjectPair(false, int.Parse(dr.Value)));
                        AddDiamond(int.Parse(dr.Value));
                    }
                    GameEntry.PersistentData.SetNewPlayerGiftFlag(true);
                    UpdateNewPlayerUI();
                    manager.SendEvent(SDKStatisticsEventType.IAPSuccess);
                } else if (pId == "burger.tapper.freshgift.3")
                {
                    GameEntry.PersistentData.SetNoAdFlag(true);
                    UpdateNewPlayerUI();
                    manager.IAPSuccess.goods = "NoAD";
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Shop_Tips_RemoveAD");
                    manager.SendEvent(SDKStatisticsEventType.IAPSuccess);
                }
                else if (pId == "burger.tapper.diamond.1" || pId == "burger.tapper.diamond.2" ||
                         pId == "burger.tapper.diamond.3" || pId == "burger.tapper.diamond.4")
                {
                    // The IAP row's Id is used as the key into the diamond table. The pack grants
                    // Base plus Free, so Base 100 and Free 20 grant 120.
                    DRIAP dr = GameEntry.DataTable.GetDataTable<DRIAP>().GetDataRow(p => p.ProductId == pId);
                    if (dr != null)
                    {
                        DRDiamond diamond = GameEntry.DataTable.GetDataTable<DRDiamond>().GetDataRow(dr.Id);
                        if (diamond != null)
                        {
                            PlaySound(Constant.Sound.GotDiamond);
                            // The effect ends up parented to the bought pack's button, and Play
                            // then receives the diamond header icon as its target.
                            diamondEffect.transform.SetParent(transform, false);
                            if (pId == "burger.tapper.diamond.1")
                            {
                                diamondEffect.transform.SetParent(DiamondButton1.transform, false);
                            }
                            else if (pId == "burger.tapper.diamond.2")
                            {
                                diamondEffect.transform.SetParent(DiamondButton2.transform, false);
                            }
                            else if (pId == "burger.tapper.diamond.3")
                            {
                                diamondEffect.transform.SetParent(DiamondButton3.transform, false);
                            }
                            else if (pId == "burger.tapper.diamond.4")
                            {
                                diamondEffect.transform.SetParent(DiamondButton4.transform, false);
                            }
                            
                            ParMove pm = diamondEffect.GetComponent<ParMove>();
                            pm.Play(DiamondText.gameObject.GetComponentInChildren<Image>().rectTransform);
                            
                            AddDiamond(diamond.Base + diamond.Free);
                            UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm,
                                new ObjectPair(false, diamond.Base + diamond.Free));
                        }
                    }

                    // The purchase count for the pack's slot is raised even when no reward row was
                    // found, so the sold-out limit still advances.
                    if (pId == "burger.tapper.diamond.1")
                    {
                        manager.IAPSuccess.goods = "diamond1";
                        int times = GameEntry.PersistentData.GetBuyDiamondTimes(0);
                        GameEntry.PersistentData.SetBuyDiamondTimes(0, times+1);
                    }
                    else if (pId == "burger.tapper.diamond.2")
                    {
                        manager.IAPSuccess.goods = "diamond2";
                        int times = GameEntry.PersistentData.GetBuyDiamondTimes(1);
                        GameEntry.PersistentData.SetBuyDiamondTimes(1, times+1);
                    }
                    else if (pId == "burger.tapper.diamond.3")
                    {
                        manager.IAPSuccess.goods = "diamond3";
                        int times = GameEntry.PersistentData.GetBuyDiamondTimes(2);
                        GameEntry.PersistentData.SetBuyDiamondTimes(2, times+1);
                    }
                    else if (pId == "burger.tapper.diamond.4")
                    {
                        manager.IAPSuccess.goods = "diamond4";
                        int times = GameEntry.PersistentData.GetBuyDiamondTimes(3);
                        GameEntry.PersistentData.SetBuyDiamondTimes(3, times+1);
                    }
                    UpdateDiamondStatus();
                    manager.SendEvent(SDKStatisticsEventType.IAPSuccess);
                    // Diamond packs are the only products consumed here, which lets them be bought
                    // again until their Times limit. Gifts, no-ad and managers are one-time
                    // purchases.
                    manager.ConsumePurchase(pArgs.EventData);
                }
                else if (pId == "burger.tapper.manager.1")
                {
                    // Sets the same owned state that OnOpen sets from the stored flag, without
                    // waiting for the form to reopen.
                    ImgLobbyPossess.gameObject.SetActive(true);
                    LobbyButton.interactable = false;
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm,"Shop_Tips_Lobby");
                    GameEntry.PersistentData.SetLobbyFlag(true);
                    CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                    eventArg.EventType = CommonEventType.LobbyManagerBought;
                    GameEntry.Event.Fire(this, eventArg);
                    manager.IAPSuccess.goods = "lobbyManager";
                    manager.SendEvent(SDKStatisticsEventType.IAPSuccess);
                }
                else if (pId == "burger.tapper.manager.2")
                {
                    ImgDutyPossess.gameObject.SetActive(true);
                    DutyButton.interactable = false;
                    GameEntry.PersistentData.SetDutyFlag(true);
                    UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, "Shop_Tips_Duty");
                    CommonEvent eventArg = ReferencePool.Acquire<CommonEvent>();
                    eventArg.EventType = CommonEventType.DutyManagerBought;
                    GameEntry.Event.Fire(this, eventArg);
                    manager.IAPSuccess.goods = "dutyManager";
                    manager.SendEvent(SDKStatisticsEventType.IAPSuccess);
                }
            }
            else
            {
                UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, pArgs.EventData);
            }
        }

        /// <summary>
        /// Chooses which new-player offer to show. Once the gift is owned, only the possess image
        /// is shown. If no-ad is owned, the diamond-only gift is offered with its row-26 amount and
        /// price, and the no-ad parts are hidden. Otherwise both the no-ad offer and the gift with
        /// its row-25 amount are shown. Called on open and after any gift or no-ad purchase.
        /// </summary>
        private void UpdateNewPlayerUI()
        {
            bool giftFlag = GameEntry.PersistentData.GetNewPlayerGiftFlag();
            if (giftFlag)
            {
                ImgNewGiftPossess.gameObject.SetActive(true);
                NoAdButton.gameObject.SetActive(false);
                return;
            }

            bool noAdFlag = GameEntry.PersistentData.NoAdFlag();
            if (noAdFlag)
            {
                NewPlayerText.text = LocalizeFormatHelper.GetLocalizedString("Shop_New_DiamondGift");
                NoAdButton.gameObject.SetActive(false);
                NoAdStaticImage.gameObject.SetActive(false);
                PlusStaticImage.gameObject.SetActive(false);
                DRParam param =
                    GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(26);
                NPGiftDiamondText.text = param.Value;
                DRIAP iap =
                    GameEntry.DataTable.GetDataTable<DRIAP>()
                        .GetDataRow(p => p.ProductId == "burger.tapper.freshgift.2");
                NPGiftPriceText.text = $"${iap.Price:F2}";
            }
            else
            {
                NoAdButton.gameObject.SetActive(true);
                DRIAP iap =
                    GameEntry.DataTable.GetDataTable<DRIAP>()
                        .GetDataRow(p => p.ProductId == "burger.tapper.freshgift.3");
                NoAdPriceText.text = $"${iap.Price:F2}";
                DRParam param =
                    GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(25);
                NPGiftDiamondText.text = param.Value;
                iap = GameEntry.DataTable.GetDataTable<DRIAP>()
                    .GetDataRow(p => p.ProductId == "burger.tapper.freshgift.1");
                NPGiftPriceText.text = $"${iap.Price:F2}";
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Drives the free-diamond cooldown every frame. After cdTime seconds the slider hides and
        /// the claim panel returns. Before that, the slider shows the remaining fraction (3600 of
        /// 14400 s passed gives 0.75), and the countdown text ticks down by the frame time.
        /// </summary>
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            if (freeDiamondTime != DateTime.MinValue)
            {
                var passed = (int)(DateTime.Now - freeDiamondTime).TotalSeconds;
                if (passed > cdTime)
                {
                    FreeDiamondCdSlider.gameObject.SetActive(false);
                    FreeDiamondPanel.gameObject.SetActive(true);
                }
                else
                {
                    FreeDiamondCdSlider.gameObject.SetActive(true);
                    FreeDiamondCdSlider.value = 1 - (float)passed / cdTime;
                    
                    CounterDownTime = CounterDownTime.AddSeconds(-elapseSeconds);
                    // Once the slider value reaches 0, the text keeps its last written value.
                    if (FreeDiamondCdSlider.value > 0)
                    {
                        SliderText.text = CounterDownTime.ToString("HH:mm:ss");
                    }
                    FreeDiamondPanel.gameObject.SetActive(false);
                }
            }
            else
            {
                FreeDiamondCdSlider.gameObject.SetActive(false);
                FreeDiamondPanel.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Animates coins gained outside the shop. AddCoins defaults to saved = true, so the count
        /// is not stored here.
        /// </summary>
        void OnBurgerOut(object sender, GameEventArgs e)
        {
            var data = e as BurgerOutEvent;
            AddCoins(data.AddedCoin);
        }

        /// <summary>
        /// Undoes what OnOpen set up. Tweens are rewound so the next open starts from their initial
        /// state, the loaded effects are destroyed, and both event subscriptions are removed so a
        /// closed form no longer receives purchase results or coin updates.
        /// </summary>
        protected override void OnClose(object userData)
        {
            base.OnClose(userData);
            DOTweenAnimation[] animators = GetComponentsInChildren<DOTweenAnimation>();
            foreach (var ani in animators)
            {
                ani.DORewind();
            }

            if (coinEffect != null)
            {
                Destroy(coinEffect);
            }

            if (diamondEffect != null)
            {
                Destroy(diamondEffect);
            }
            GameEntry.Event.Unsubscribe(ProductBoughtArgs.EventId, OnBoughtEvent);
            GameEntry.Event.Unsubscribe(BurgerOutEvent.EventId, OnBurgerOut);
        }
        
        /// <summary>
        /// Reward-ad callback from manager. Something is granted only when played is true and the
        /// type is FreeDiamond. It then stores the claim time and count and restarts the cooldown
        /// at cdTime. It also schedules a push task in milliseconds (14400 s becomes 14400000),
        /// grants the configured diamonds and refreshes the daily limit.
        /// </summary>
        public void AdEvent(bool played, AdType adType)
        {
            if (played)
            {
                switch (adType)
                {
                    case AdType.FreeDiamond:
                        // Setting the field as well as the stored time lets OnUpdate start the
                        // cooldown display immediately.
                        freeDiamondTime = DateTime.Now;
                        GameEntry.PersistentData.SetFreeDiamondTime();
                        int times = GameEntry.PersistentData.GotFreeDiamondTimes();
                        GameEntry.PersistentData.SetGotFreeDiamondTimes(times+1);
                        FreeDiamondCdSlider.gameObject.SetActive(true);
                        FreeDiamondCdSlider.value = 1f;
                        CounterDownTime = new DateTime(2000, 1, 1);
                        CounterDownTime = CounterDownTime.AddSeconds(cdTime);
                        manager.SetupFreePushTask(cdTime*1000);
                        SliderText.text = CounterDownTime.ToString("HH:mm:ss");
                        FreeDiamondPanel.gameObject.SetActive(false);
                        DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Shop_FreeDiamonds_Quantity");
                        PlaySound(Constant.Sound.GotDiamond);
                        AddDiamond(int.Parse(dr.Value));
                        UIExtension.OpenUIForm(GameEntry.UI, UIFormId.TipMessageForm, new ObjectPair(false, int.Parse(dr.Value)));
                        manager.RAdSource.from = "freeGems";
                        manager.SendEvent(SDKStatisticsEventType.RewardAd);
                        UpdateFreeDiamondPanel();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The hardware back button closes the shop, just like the close button.
        /// </summary>
        protected override void AndroidBackButtonClicked()
        {
            base.AndroidBackButtonClicked();
            Close();
        }
    }
}
