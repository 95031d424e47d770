/*
 * Holds the project's enumerations, which carry no behaviour: other code stores, compares and
 * casts their integer values, and sometimes their name text. Most enums number members implicitly
 * from zero in declaration order, so inserting or reordering a member shifts every later value.
 * Several assign explicit values, and some give two names the same value. Such aliases compare
 * equal, cannot be told apart at run time, and ToString on them may return either name.
 * AvatarSkeletonLegs is the only flags enum.
 */
namespace Ralleno.Common
{
    /// <summary>
    /// This class contains all the enums for this project
    /// </summary>
    namespace Enums
    {
        /// <summary>
        /// Implicit numbering gives Item 0, Store 1, Preview 2 and MallPreview 3; BonusItem passes
        /// Preview when it builds a bundle URL.
        /// </summary>
        public enum AssetBundleType
        {
            Item = 0,
            Store,
            Preview,
            MallPreview
        }

        /// <summary>
        /// Undefined is 0 and so is the default value; MallDollars is 1 and MallCredits 2, the same
        /// numbers Currency gives those names.
        /// </summary>
        public enum MBRewardType
        {
            Undefined,
            MallDollars,
            MallCredits,
            StockroomItem,
            CollectionItem,
        }

        /// <summary>
        /// Numbered 0 to 9 in order, so MallDollars is 5 here but 1 in MBRewardType and Currency;
        /// casting WOFRewardType.MallDollars through int to MBRewardType gives 5, which has no name
        /// there.
        /// </summary>
        public enum WOFRewardType
        {
            None = 0,
            Whammy,
            MallCredits,
            PremiumGift,
            MysteryGift,
            MallDollars,
            FreeSpin,
            Mojo,
            Collection,
            Stockroom
        }

        /// <summary>
        /// Implicit values run from none 0 to deliverySlots 8, and 9 has no name; because
        /// tutorialStep to specialUnlocks are explicit, they keep 10–13 if members are inserted
        /// above deliverySlots.
        /// </summary>
        public enum GameResourceType
        {
            none,
            credit,
            coins,
            spins,
            experience,
            energy,
            tokens,
            coinBalance,
            deliverySlots,
            tutorialStep = 10,
            regularUnlocks = 11,
            premiumUnlocks = 12,
            specialUnlocks = 13
        }

        /// <summary>
        /// IdleVisible through Failed are implicitly 1 to 5; InactiveBack's explicit 6 equals the
        /// next implicit value, so removing a member above it would leave a gap rather than
        /// renumber it.
        /// </summary>
        public enum ButtonState
        {
            None = 0,
            IdleVisible,
            IdleInvisible,
            Processing,
            Successfull,
            Failed,
            InactiveBack = 6,
        }

        /// <summary>
        /// Values ascend in declaration order: the six decor layers run consecutively from Wall
        /// -1007 to Item -1002, while Counter 3000, Register 3001 and DraggableObject 4000 each
        /// compare greater than every decor layer.
        /// </summary>
        public enum StoreDecorSortingOrder
        {
            Wall = -1007,
            Floor = -1006,
            Shelf = -1005,
            Display = -1004,
            Trempel = -1003,
            Item = -1002,
            Counter = 3000,
            Register = 3001,
            DraggableObject = 4000
        }

        /// <summary>
        /// Values are grouped by range: SHELVES to CEILING are 101–111, and SPECIAL 199, FLOOR 201,
        /// WALLPAPER 202 and LIGHTING 205 also lie between BASE_CATEGORY 100 and MAX_CATEGORY 299;
        /// every other name is 0 or 501 and above. Declaration order is not numeric order
        /// (FLAT_SHOES 503 precedes BAGS 502), and Enum.GetValues returns the values sorted.
        /// </summary>
        public enum ItemSubCategory
        {
            NONE = 0,
            BASE_CATEGORY = 100,
            SHELVES = 101,
            RACKS = 102,
            COUNTER = 103,
            REGISTER = 104,
            DECORATIONS = 105,
            DISPLAYS = 106,
            RUGS = 107,
            PLANTS = 108,
            TABLES = 109,
            DECORATIVES = 110,
            CEILING = 111,

            SPECIAL = 199,

            FLOOR = 201,
            WALLPAPER = 202,

            LIGHTING = 205,

            MAX_CATEGORY = 299,

            FLAT_SHOES = 503,
            SHOPPING_BAG = 511,
            BAGS = 502,
            BOOT = 509,
            BELTS = 523,
            DRESSES = 506,
            SHIRTS = 504,
            PANTS = 505,
            SKIRTS = 516,
            ONEPIECE = 525,
            NECKLACES = 510,
            BRACELETS = 518,
            RINGS = 517,
            SUNGLASSES = 512,
            WIG = 522,
            HEADDRESSES = 501,
            SWIMSUITS = 513,
            INTIMATES = 514,
            EARRINGS = 519,
            OUTERWEAR = 515,
            STOCKINGS = 520,
            TATTOOS = 524,
            BACKACCESSORY = 521,
            HAIR = 601,
            EYES = 602,
            NOSES = 603,
            MOUTH = 604,
            SKIN = 605,
            CUSTOM_SKIN = 606,
            PUPPY_LEASH = 701,
            PUPPY_SHIRT = 702,
            PUPPY_SHOES = 703,
            PUPPY_HAT = 704,
            PUPPY_COLLAR = 705,
            /// <summary>
            /// Same value as PUPPY_COLLAR, 705, so the two are interchangeable.
            /// </summary>
            COLLARS = 705,
            PUPPY_TAGS = 706,
            PUPPY_PANTS = 707,
            PUPPY_TREATS = 801,
            PUPPY_SKIN = 901,
            MAKEUP_MOUTH = 990,
            MAKEUP_EYES = 991,
            INVENTORY = 992,
            STORAGE = 993,
            SCENES = 994,
            DELIVERY = 995,
            /// <summary>
            /// HAIRSTYLE, EYE, HAT_JEWERLY, SHOES and STOCKINGS_SANDALS reuse the values of HAIR,
            /// EYES, WIG, FLAT_SHOES and STOCKINGS; in this tail only SOCKS 507 and
            /// MAKEUP_EYESHADOW 607 add new values.
            /// </summary>
            HAIRSTYLE = 601,
            EYE = 602,
            HAT_JEWERLY = 522,
            SHOES = 503,
            SOCKS = 507,
            STOCKINGS_SANDALS = 520,
            MAKEUP_EYESHADOW = 607,
        }

        /// <summary>
        /// Starts at 1, so the default value 0 has no name and ToString prints it as "0".
        /// </summary>
        public enum ItemMainCategory
        {
            JEWELRY = 1,
            CLOTHES = 2,
            PUPPY = 3,
            KITTY = 4,
            PET = 5,
            SHOE = 6,
            SHOE_BOOT = 7,
            MAKEUP = 8,
            CHARACTER = 9,
        }

        /// <summary>
        /// BonusItem selects an asset by comparing its display type string with
        /// ItemDisplayType.ST.ToString(), so these names are matched as text and renaming a member
        /// changes what matches.
        /// </summary>
        public enum ItemDisplayType
        {
            ST = 0,
            AP = 1,
            SR = 2,
            DR = 3,
            SP = 4,
            RS = 5,
            AT = 6,
        }


        /// <summary>
        /// MAKEUP and CHARACTER alias Miscellaneous 8 and EnergyItem 9, so a stored 8 cannot be
        /// told apart from MAKEUP.
        /// </summary>
        public enum ItemType
        {
            None = 0,
            GameplayItem = 1,
            PlayerGoods = 2,
            StoreItem = 3,
            AvatarPart = 4,
            Collection = 5,
            PuppyPart = 6,
            PuppyClothing = 7,
            Miscellaneous = 8,
            EnergyItem = 9,
            KittyPart = 10,
            KittyClothing = 11,
            MAKEUP = 8,
            CHARACTER = 9,
        }

        /// <summary>
        /// Implicit numbering runs from n 0 to goodsOrientation 27; inserting a key shifts every
        /// later value.
        /// </summary>
        public enum ItemKey
        {
            n = 0,
            i,
            t,
            s,
            bundle,
            Category,
            assets,
            ItemVersionInfo,
            IsVip,
            mwVipCollection,
            mwVipGift,
            mwVipStore,
            LevelReq,
            CreditCost,
            Cost,
            Label,
            maxGoods,
            Markup,
            itemBuyable,
            graphicXAnchor,
            graphicYAnchor,
            gridSlotsWidth,
            gridSlotsHeight,
            goodsContainerX,
            goodsContainerY,
            goodsContainerWidth,
            goodsContainerHeight,
            goodsOrientation,
        }

        public enum ItemAssetKey
        {
            AID = 0,
            URL,
            DisplaType,
            PieceID,
            Version,
            OffsetX,
            OffsetY
        }

        public enum FeedMessageType
        {
            CLOSET_NEW_HAIRSTYLE = 0,
            CLOSET_NEW_MAKEUP = 1,
            WOF_WIN_DOLLARS = 2,
            WOF_WIN_CREDITS = 3,
            WOF_WIN_PREMIUM_GIFT = 4,
            WOF_WIN_COLLECTION = 5,
            WOF_WIN_MOXIE = 6,
            WOF_WIN_STOCKROOM = 7,
            MB_WIN_DOLLARS = 8,
            MB_WIN_CREDITS = 9,
            MB_WIN_COLLECTION_ITEM = 10,
            MB_WIN_STOCKROOM_ITEM = 11,
        }
 
        /// <summary>
        /// Explicit values 0–31 form four suffix groups: _110 has nine keys (0–8), _103 has seven
        /// with no MC or MD (9–15), _101 has nine (16–24) and _104 has seven (25–31).
        /// </summary>
        public enum MakeupCatalogKey
        {
            MC_110 = 0,
            MD_110 = 1,
            HEX_COLOR_110 = 2,
            ST_URL_110 = 3,
            NAME_110 = 4,
            GROUPING_110 = 5,
            STATUS_110 = 6,
            ALLOWED_PLATFORMS_110 = 7,
            MOBILE_ASSET_URL_110 = 8,
            HEX_COLOR_103 = 9,
            ST_URL_103 = 10,
            NAME_103 = 11,
            GROUPING_103 = 12,
            STATUS_103 = 13,
            ALLOWED_PLATFORMS_103 = 14,
            MOBILE_ASSET_URL_103 = 15,
            MC_101 = 16,
            MD_101 = 17,
            HEX_COLOR_101 = 18,
            ST_URL_101 = 19,
            NAME_101 = 20,
            GROUPING_101 = 21,
            STATUS_101 = 22,
            ALLOWED_PLATFORMS_101 = 23,
            MOBILE_ASSET_URL_101 = 24,
            HEX_COLOR_104 = 25,
            ST_URL_104 = 26,
            NAME_104 = 27,
            GROUPING_104 = 28,
            STATUS_104 = 29,
            ALLOWED_PLATFORMS_104 = 30,
            MOBILE_ASSET_URL_104 = 31,
        }

        /// <summary>
        /// Implicit values 0–24 list right before left (ARM_RIGHT 3, ARM_LEFT 4), the opposite of
        /// AvatarSkeletonPart, where ARM_LEFT is 2 and ARM_RIGHT 5; the same names therefore carry
        /// different numbers in the two enums.
        /// </summary>
        public enum AvatarBoneType
        {
            FACE = 0,
            HAIR,
            TORSO,
            ARM_RIGHT,
            ARM_LEFT,
            FOREARM_RIGHT,
            FOREARM_LEFT,
            HAND_RIGHT,
            HAND_LEFT,
            THIGH_RIGHT_FWD,
            THIGH_RIGHT_SIDE,
            THIGH_LEFT_FWD,
            THIGH_LEFT_SIDE,
            SHIN_RIGHT_FWD,
            SHIN_RIGHT_SIDE,
            SHIN_LEFT_FWD,
            SHIN_LEFT_SIDE,
            FOOT_RIGHT_FWD,
            FOOT_RIGHT_SIDE,
            FOOT_LEFT_FWD,
            FOOT_LEFT_SIDE,
            BAG,
            BAG_LEFT,
            NECK_ACCESSORY,
            BACK_ACCESSORY
        }

        /// <summary>
        /// Values are grouped by hundreds: 101–111 face and head names, 196–208 upper garment,
        /// 300–311 lower garment, 401–424 shoes, 501–508 accessories and 601–624 skin; each
        /// *_BLOCK_MOD sits just below the range it shares a name with, for example
        /// GARMENT_TOP_BLOCK_MOD 196 before GARMENT_TOP 201.
        /// </summary>
        public enum AvatarSubBoneType
        {
            MOUTH = 101,
            NOSE = 102,
            EYES = 103,
            HAIR_FRONT = 104,
            HAIR_BACK = 105,
            EARRINGS = 106,
            GLASSES = 107,
            HAT = 108,
            EYEBROWS = 109,
            EYE_MAKE = 110,
            GARMENT_TOP_BLOCK_MOD = 196,
            RIGHT_SLEEVE_TOP_BLOCK_MOD = 197,
            RIGHT_SLEEVE_BOTTOM_BLOCK_MOD = 198,
            LEFT_SLEEVE_TOP_BLOCK_MOD = 199,
            LEFT_SLEEVE_BOTTOM_BLOCK_MOD = 200,
            GARMENT_TOP = 201,
            RIGHT_SLEEVE_TOP = 202,
            RIGHT_SLEEVE_BOTTOM = 203,
            LEFT_SLEEVE_TOP = 204,
            LEFT_SLEEVE_BOTTOM = 205,
            BRA = 206,
            BACK_ACCESSORY = 207,
            GARMENT_TOP_STRAPS = 208,
            SKIRT_TOP_BLOCK_MOD = 300,
            PANT_TOP = 301,
            RIGHT_THIGH_FWD = 302,
            RIGHT_THIGH_SIDE = 303,
            RIGHT_SHIN_FWD = 304,
            RIGHT_SHIN_SIDE = 305,
            LEFT_THIGH_FWD = 306,
            LEFT_THIGH_SIDE = 307,
            LEFT_SHIN_FWD = 308,
            LEFT_SHIN_SIDE = 309,
            UNDIES = 310,
            SKIRT_TOP = 311,
            /// <summary>
            /// Each height repeats the same eight entries: base 401–408, MEDIUM_ 409–416 and HIGH_
            /// 417–424. A MEDIUM_ name is therefore its base value plus 8 and a HIGH_ name its base
            /// plus 16, as in RIGHT_SHOE_FWD 401, MEDIUM_RIGHT_SHOE_FWD 409 and HIGH_RIGHT_SHOE_FWD
            /// 417.
            /// </summary>
            RIGHT_SHOE_FWD = 401,
            RIGHT_SHOE_SIDE = 402,
            RIGHT_SHOE_HIGH_FWD = 403,
            RIGHT_SHOE_HIGH_SIDE = 404,
            LEFT_SHOE_FWD = 405,
            LEFT_SHOE_SIDE = 406,
            LEFT_SHOE_HIGH_FWD = 407,
            LEFT_SHOE_HIGH_SIDE = 408,
            MEDIUM_RIGHT_SHOE_FWD = 409,
            MEDIUM_RIGHT_SHOE_SIDE = 410,
            MEDIUM_RIGHT_SHOE_HIGH_FWD = 411,
            MEDIUM_RIGHT_SHOE_HIGH_SIDE = 412,
            MEDIUM_LEFT_SHOE_FWD = 413,
            MEDIUM_LEFT_SHOE_SIDE = 414,
            MEDIUM_LEFT_SHOE_HIGH_FWD = 415,
            MEDIUM_LEFT_SHOE_HIGH_SIDE = 416,
            HIGH_RIGHT_SHOE_FWD = 417,
            HIGH_RIGHT_SHOE_SIDE = 418,
            HIGH_RIGHT_SHOE_HIGH_FWD = 419,
            HIGH_RIGHT_SHOE_HIGH_SIDE = 420,
            HIGH_LEFT_SHOE_FWD = 421,
            HIGH_LEFT_SHOE_SIDE = 422,
            HIGH_LEFT_SHOE_HIGH_FWD = 423,
            HIGH_LEFT_SHOE_HIGH_SIDE = 424,
            BELT = 501,
            NECK_ACCESSORY = 502,
            LEFT_WRIST_ACCESSORY = 503,
            LEFT_HAND_ACCESSORY = 504,
            RIGHT_WRIST_ACCESSORY = 505,
            RIGHT_HAND_ACCESSORY = 506,
            BAG = 507,
            BAG_LEFT = 508,
            SKIN_FACE = 601,
            SKIN_TORSO = 602,
            SKIN_ARM_LEFT = 603,
            SKIN_FOREARM_LEFT = 604,
            SKIN_HAND_LEFT = 605,
            SKIN_ARM_RIGHT = 606,
            SKIN_FOREARM_RIGHT = 607,
            SKIN_HAND_RIGHT = 608,
            SKIN_THIGH_LEFT_FWD = 609,
            SKIN_THIGH_LEFT_SIDE = 610,
            SKIN_SHIN_LEFT_FWD = 611,
            SKIN_SHIN_LEFT_SIDE = 612,
            SKIN_FOOT_LEFT_FWD = 613,
            SKIN_FOOT_LEFT_SIDE = 614,
            SKIN_THIGH_RIGHT_FWD = 615,
            SKIN_THIGH_RIGHT_SIDE = 616,
            SKIN_SHIN_RIGHT_FWD = 617,
            SKIN_SHIN_RIGHT_SIDE = 618,
            SKIN_FOOT_RIGHT_FWD = 619,
            SKIN_FOOT_RIGHT_SIDE = 620,
            SKIN_FOOT_LEFT_SIDE_MEDIUM = 621,
            SKIN_FOOT_LEFT_SIDE_HIGH = 622,
            SKIN_FOOT_RIGHT_SIDE_MEDIUM = 623,
            SKIN_FOOT_RIGHT_SIDE_HIGH = 624,
            /// <summary>
            /// These names alias earlier values: HAIR is HAIR_FRONT 104, EYE_WHITE_COLORED is EYES
            /// 103, EYE_COLOR__EYESHADOW__MAKEUP_EYE is EYE_MAKE 110, LEFT_LEG is LEFT_SHOE_SIDE
            /// 406, FOOT_LIGHT_RIGHT is MEDIUM_RIGHT_SHOE_SIDE 410 and RIGHT_LEG is
            /// HIGH_RIGHT_SHOE_SIDE 418; only IRIS 111 is new.
            /// </summary>
            HAIR = 104,
            EYE_WHITE_COLORED = 103,
            EYE_COLOR__EYESHADOW__MAKEUP_EYE = 110,
            IRIS = 111,
            LEFT_LEG = 406,
            FOOT_LIGHT_RIGHT = 410,
            RIGHT_LEG = 418,
        }

        /// <summary>
        /// Implicit values run 0–28, with BAG 20 through HEAD_SHIMMER 28 following FOOT_RIGHT_SIDE
        /// 19, so inserting a member earlier renumbers all of them.
        /// </summary>
        public enum AvatarSkeletonPart
        {
            FACE = 0,
            TORSO,
            ARM_LEFT,
            FOREARM_LEFT,
            HAND_LEFT,
            ARM_RIGHT,
            FOREARM_RIGHT,
            HAND_RIGHT,
            THIGH_LEFT_FWD,
            SHIN_LEFT_FWD,
            FOOT_LEFT_FWD,
            THIGH_LEFT_SIDE,
            SHIN_LEFT_SIDE,
            FOOT_LEFT_SIDE,
            THIGH_RIGHT_FWD,
            SHIN_RIGHT_FWD,
            FOOT_RIGHT_FWD,
            THIGH_RIGHT_SIDE,
            SHIN_RIGHT_SIDE,
            FOOT_RIGHT_SIDE,

            BAG,
            BAG_LEFT,

            BODY_SHIMMER,

            NECK_ACCESSORY,
            BACK_ACCESSORY,

            HAIR_BACK,
            SHADOW,
            UNDERWEAR,

            HEAD_SHIMMER,
        }

        /// <summary>
        /// Bits start at 1 &lt;&lt; 1 (2), so bit 0 is unused; combinations add, for example
        /// LEFT_FWD | RIGHT_SIDE = 2 + 16 = 18, and none (0) sets no leg.
        /// </summary>
        [System.Flags]
        public enum AvatarSkeletonLegs
        {
            none = 0,
            LEFT_FWD = 1 << 1,
            LEFT_SIDE = 1 << 2,
            RIGHT_FWD = 1 << 3,
            RIGHT_SIDE = 1 << 4
        }

        public enum CollectionSceneCategory
        {
            Vip,
            Premium,
            Regular
        }

        public enum CollectionFilter
        {
            Lowest,
            Highest,
            Locked,
            Unlocked
        }

        public enum CollectionNavigation
        {
            Previous,
            Next
        }

        public enum HomeSceneCategory
        {
            None,
            STOCKROOM,
            FURNITURE,
            DECORATIONS
        }

        public enum NeighborsSceneCategory
        {
            Neighbors,
            Friends,
            Requests
        }

        /// <summary>
        /// Numbers its members the same way as NeighborsSceneCategory (0, 1, 2), so casting between
        /// the two maps Neighbors to Neighbor, Friends to Friend and Requests to Request.
        /// </summary>
        public enum NeighborsSceneActionButtonType
        {
            Neighbor,
            Friend,
            Request,
        }

        /// <summary>
        /// QA is 0 and so is the default; Production is 3.
        /// </summary>
        public enum EnvType
        {
            QA,
            DevA,
            DevB,
            Production
        }

        /// <summary>
        /// GOLD and SILVER alias MallDollars 1 and MallCredits 2, so Currency.GOLD ==
        /// Currency.MallDollars is true.
        /// </summary>
        public enum Currency
        {
            None,
            MallDollars,
            MallCredits,
            GOLD = 1,
            SILVER = 2,
        }

        /// <summary>
        /// None is 0, the four straight directions are 1–4 and the diagonals 5–8.
        /// </summary>
        public enum Swipe
        {
            None,
            Up,
            Down,
            Left,
            Right,
            UpLeft,
            UpRight,
            DownLeft,
            DownRight
        }

        /// <summary>
        /// None is last (3), so default(StoreCellType) is Ceiling, not None.
        /// </summary>
        public enum StoreCellType
        {
            Ceiling,
            Wall,
            Floor,
            None
        }

        public enum StockroomDragSource
        {
            None,
            UI,
            Store
        }
    }
}
