/*
 * Game-wide constants, grouped into nested classes: Unity layer names and the layer ids resolved
 * from them, sound codes, asset load priorities, entity type and ingredient ids, procedure data
 * keys, purchase product ids, setting keys and design-size metrics. Everything is a compile-time
 * const except the three layer ids, which are static readonly and are filled from the layer names
 * when Layer is initialized. Inside Constant the name EntityData refers to the nested id class,
 * not to the LorleVan.EntityData base class used for spawn data.
 */
using GameFramework;
using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// 游戏常量
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// 层名称
        /// </summary>
        public static class Layer
		{
			/// <summary>
			/// These names must match layers defined in the Unity project, because the ids below
			/// are looked up by these exact strings.
			/// </summary>
			public const string DefaultLayerName = "Default";
			public const string UILayerName = "UI";
			public const string TargetableObjectLayerName = "Targetable Object";

			/// <summary>
			/// LayerMask.NameToLayer returns -1 when no layer has the given name. These readonly
			/// fields are computed once, when Layer's static fields are initialized, not on every
			/// read.
			/// </summary>
			public static readonly int DefaultLayerId = UnityEngine.LayerMask.NameToLayer(DefaultLayerName);
			public static readonly int UILayerId = UnityEngine.LayerMask.NameToLayer(UILayerName);
			public static readonly int TargetableObjectLayerId = UnityEngine.LayerMask.NameToLayer(TargetableObjectLayerName);
		}

        /// <summary>
        /// Integer sound codes numbered 1 to 11 without gaps, each naming a sound cue by its
        /// comment.
        /// </summary>
        public class Sound
        {
            /// <summary>
            /// 获取钻石
            /// </summary>
            public const int GotDiamond = 1;
            /// <summary>
            /// 获取金币
            /// </summary>
            public const int GotCoin = 2;
            /// <summary>
            /// 制造时长
            /// </summary>
            public const int MakingTimeChanged = 3;
            /// <summary>
            /// 原材料解锁
            /// </summary>
            public const int MaterialUnlock = 4;
            /// <summary>
            /// 点击
            /// </summary>
            public const int ButtonTap = 5;
            /// <summary>
            /// 页面打开
            /// </summary>
            public const int FormOpen = 6;
            /// <summary>
            /// 场景解锁
            /// </summary>
            public const int SceneUnlcok = 7;
            /// <summary>
            /// 员工升级
            /// </summary>
            public const int LevelUp = 8;
            /// <summary>
            /// 传送带速度增加
            /// </summary>
            public const int PSCUpgrade = 9;
            /// <summary>
            /// 获得汉堡制造机
            /// </summary>
            public const int WorkStationUnlock = 10;
            /// <summary>
            /// 任务获得金币
            /// </summary>
            public const int TaskCoin = 11;
        }

        /// <summary>
        /// Load priorities by asset category. Config, data table and dictionary share the top value
        /// of 100, common assets get 90, fonts and UI forms 50, sounds and UI sounds 30, music 20
        /// and scenes 0.
        /// </summary>
        public static class AssetPriority
        {
            public const int ConfigAsset = 100;

            public const int DataTableAsset = 100;

            public const int DictionaryAsset = 100;

            public const int FontAsset = 50;

            public const int MusicAsset = 20;

            public const int SceneAsset = 0;

            public const int SoundAsset = 30;

            public const int UIFormAsset = 50;

            public const int UISoundAsset = 30;

            public const int CommonAsset = 90;
        }

        /// <summary>
        /// 实体类型
        /// </summary>
        public static class EntityData
        {
            /// <summary>
            /// 横向传送带
            /// </summary>
            public const int HorizontalBeltTypeId = 1;
            /// <summary>
            /// 纵向传送带
            /// </summary>
            public const int VerticalBeltTypeId = 2;
            /// <summary>
            /// 齿轮
            /// </summary>
            public const int GearTypeId = 3;
            /// <summary>
            /// 左接口
            /// </summary>
            public const int HorizontalLeftTypeId = 4;
            /// <summary>
            /// 右接口
            /// </summary>
            public const int HorizontalRightTypeId = 5;
            /// <summary>
            /// 上接口
            /// </summary>
            public const int VerticalTopTypeId = 6;
            /// <summary>
            /// 下接口
            /// </summary>
            public const int VerticalBottomTypeId = 7;
            /// <summary>
            /// 横向传送带
            /// </summary>
            public const int HorizontalConveyorTypeId = 8;
            /// <summary>
            /// 纵向传送带
            /// </summary>
            public const int VerticalConveyorTypeId = 9;
            /// <summary>
            /// 顾客行走路径
            /// </summary>
            public const int WayPathTypeId = 10;


            /***********桌布*********************/
            public const int GameBackground_1 = 12;


            /// <summary>
            /// Entity kind ids run 1 to 10 and then 12 to 18, so 11 is the only free number below
            /// 19 in this class.
            /// </summary>
            public const int FlagId = 13;


            public const int BurgerPointId = 14;
            /// <summary>
            /// 汉堡状态
            /// </summary>
            public const int Burger_Status = 15;
						
            public const int Crazy_Status = 16;

            public const int CurrentTarget = 17;

            public const int UpgradeCont = 18;


            /*****原料*****/
            /// <summary>
            /// 汉堡体底
            /// </summary>
            public const int HamburgBottom = 100;

            /// <summary>
            /// 牛肉饼(需要煎)
            /// </summary>
            public const int Beef = 10301;
            /// <summary>
            /// 洋葱
            /// </summary>
            public const int Onion = 20302;
            /// <summary>
            /// 番茄片
            /// </summary>
            public const int Tomato = 20301;
            /// <summary>
            /// 鸡蛋(需要煎)
            /// </summary>
            public const int Egg = 10101;
            /// <summary>
            /// 奶酪片
            /// </summary>
            public const int Cheese = 20101;
            /// <summary>
            /// 培根(需要煎)
            /// </summary>
            public const int Bacon = 10201;

            /// <summary>
            /// 黄色奶酪
            /// </summary>
            public const int CheeseA = 20102;
            /// <summary>
            /// 黄瓜片
            /// </summary>
            public const int Cucumber = 20202;
            /// <summary>
            /// 生菜叶
            /// </summary>
            public const int Lettuce = 20201;
            /// <summary>
            /// 蘑菇(需要煎)
            /// </summary>
            public const int Mushroom = 20203;

            /// <summary>
            /// 汉堡体顶
            /// </summary>
            public const int HamburgTop = 101;
            /// <summary>
            /// 盘子
            /// </summary>
            public const int Plate = 102;


            /*****汉堡体*****/
            public const int CrackHamburgTop = 201;
            /// <summary>
            /// Top variants use 201, 301, 401, 501 and 601 beside the plain top at 101. The lines
            /// are not in numeric order: PuddingHamburgTop at 601 is declared after the ad tops.
            /// </summary>
            public const int ButterHamburgTop = 301;
            public const int WheatHamburgTop = 401;
            public const int CuiPiHamburgTop = 501;
            /// <summary>
            /// The six ad tops step by 10 from 90001 to 90051. That is above every other id here,
            /// so they cannot overlap the ingredient ids, which top out at 20302.
            /// </summary>
            public const int AdvHamburgTop1 = 90001;
            public const int AdvHamburgTop2 = 90011;
            public const int AdvHamburgTop3 = 90021;
            public const int AdvHamburgTop4 = 90031;
            public const int AdvHamburgTop5 = 90041;
            public const int AdvHamburgTop6 = 90051;
            public const int PuddingHamburgTop = 601;

            /// <summary>
            /// 肉肠(需要煎)
            /// </summary>
            public const int Sausage = 10202;
            /// <summary>
            /// 火腿片(需要煎)
            /// </summary>
            public const int Ham = 10302;

            /// <summary>
            /// Customer type ids fill 30 to 34, with the short and tall customers at the ends and
            /// the three VIP ids between them.
            /// </summary>
            public const int ShortCustomer = 30;
            public const int TallCustomer = 34;

            public const int VipCustomer1 = 31;
            public const int VipCustomer2 = 32;
            public const int VipCustomer3 = 33;
        }

        /// <summary>
        /// 流程数据标识
        /// </summary>
        public static class ProcedureData
        {
            /// <summary>
            /// Values stored under one of these keys are found only with the same string, so the
            /// text itself is the key, not the field name.
            /// </summary>
            public const string NextSceneId = "NextSceneId";

            public const string GameMode = "GameMode";
        }

        /// <summary>
        /// Purchase product id strings, numbered within the freshgift, diamond and manager groups.
        /// </summary>
        public static class ProductId
        {
            public const string NPGiftPId = "burger.tapper.freshgift.1";//新人礼包
            public const string NPGiftDiamondPId = "burger.tapper.freshgift.2";//新人额外钻石
            public const string NoAdPid = "burger.tapper.freshgift.3";//去除广告

            public const string Diamond1PId = "burger.tapper.diamond.1";//钻石1
            public const string Diamond2PId = "burger.tapper.diamond.2";//钻石2
            public const string Diamond3PId = "burger.tapper.diamond.3";//钻石3
            public const string Diamond4PId = "burger.tapper.diamond.4";//钻石4

            public const string LobbyPId = "burger.tapper.manager.1";//经理
            public const string DutyPId = "burger.tapper.manager.2";//值班保镖废弃
        }

        /// <summary>
        /// 设置标识
        /// </summary>
        public static class Setting
        {
            /// <summary>
            /// Settings are saved and read under these strings, so changing a value's text points
            /// at a different stored entry.
            /// </summary>
            public const string Language = "Setting.Language";

            public const string QualityLevel = "Setting.QualityLevel";

            /// <summary>
            /// Format template for a sound group. string.Format(SoundGroupMuted, "Music") yields
            /// "Setting.MusicMuted", the same text as MusicMuted below, so the per-group key and
            /// the named key reach the same entry.
            /// </summary>
            public const string SoundGroupMuted = "Setting.{0}Muted";

            /// <summary>
            /// With the group name UISound this yields "Setting.UISoundVolume", equal to
            /// UISoundVolume.
            /// </summary>
            public const string SoundGroupVolume = "Setting.{0}Volume";

            public const string MusicMuted = "Setting.MusicMuted";

            public const string MusicVolume = "Setting.MusicVolume";

            public const string SoundMuted = "Setting.SoundMuted";

            public const string SoundVolume = "Setting.SoundVolume";

            public const string UISoundMuted = "Setting.UISoundMuted";

            public const string UISoundVolume = "Setting.UISoundVolume";
        }

        /// <summary>
        /// Sizes are in world units, and PxPerUnit converts from pixels: the 1080 by 1920 portrait
        /// design equals 10.8 by 19.2 units.
        /// </summary>
        public static class Size
        {

            public const float DesignWidth = 1080;

            public const float DesignHeight = 1920;

            public const float PxPerUnit = 100;

            /// <summary>
            /// A cell is 2 units, which is 200 design pixels at 100 pixels per unit, so the 1080
            /// pixel design width holds 5.4 cells.
            /// </summary>
            public const float CellWidth = 2;
			/// <summary>
			/// 横向传送带高度
			/// </summary>
            public const float HorizontalConveyorHeight = 2f;

			/// <summary>
			/// 横向传送带高度
			/// </summary>
            public const float HorizontalBeltHeight = 1.24f;

			/// <summary>
			/// 左接口宽度
			/// </summary>
            public const float HorizontalLeftWidth = 0.15f;
			
			/// <summary>
			/// 左接口高度
			/// </summary>
            public const float HorizontalLeftHeight = 1.42f;
			
			/// <summary>
			/// 右接口宽度
			/// </summary>
            public const float HorizontalRightWidth = 0.15f;
			
			/// <summary>
			/// 右接口高度
			/// </summary>
            public const float HorizontalRightHeight = 1.42f;
			
			/// <summary>
			/// 齿轮宽度
			/// </summary>
            public const float GearWidth = 0.3f;
			
			/// <summary>
			/// 齿轮高度
			/// </summary>
            public const float GearHeight = 0.3f;
			
			/// <summary>
			/// 纵向传送带宽度
			/// </summary>
            public const float VerticalConveyorWidth = 1.64f;
			
			/// <summary>
			/// 汉堡传送带宽度
			/// </summary>
            public const float VerticalBeltWidth = 1.64f;
			
			/// <summary>
			/// 上接口宽度
			/// </summary>
            public const float VerticalTopWidth = 1.64f;
			
			/// <summary>
			/// 上接口高度
			/// </summary>
            public const float VerticalTopHeight = 0.08f;
			
			/// <summary>
			/// 下接口宽度
			/// </summary>
            public const float VerticalBottomWidth = 1.64f;
			
			/// <summary>
			/// 下接口高度
			/// </summary>
            public const float VerticalBottomHeight = 0.26f;
			
        }
    }
}
