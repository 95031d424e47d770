// The Wheel of Fashion scene: the wheel (holder, wheel, the sectors' parent) with its spinner, the ring of running
// lights, the avatar, the HUD targets the prizes fly to, the Spin button, the prize and free-spin popups, the daily
// spin; and, in an inactive holder as prefabs, a reward object per reward type, the reward view and the light circle.
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        static Sprite Art(string name)
        {
            // Creates a 2×2 texture, named so the sprite can be told apart, and a sprite covering
            // all of it with its pivot at the centre.
            return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        }

        [Scene("WheelOfFashion")]
        static void WheelOfFashion()
        {
            Camera();
            // The prefab holder is a root object kept apart from the scene's visible hierarchy.
            var prefabs = Build.Object("Prefabs", null, false).transform;

            var init = Build.Add<WOFInit>("WOFInit");
            // The hierarchy runs Spinner, then WheelHolder, then Wheel, then Rewards. Because the
            // sectors are children of Wheel, any rotation of Wheel carries them along.
            init.Spinner = Build.Add<WOFSpinner>("Spinner");
            init.Spinner.WheelHolder = Build.Object("WheelHolder", init.Spinner.transform).transform;
            init.Spinner.Wheel = Build.Object("Wheel", init.Spinner.WheelHolder).transform;
            init.RewardsParent = Build.Object("Rewards", init.Spinner.Wheel).transform;

            init.RewardsInfo = Build.Add<WOFRewards>("RewardsInfo", init.transform);
            init.RewardsInfo.Rewards = new List<GameObject>();
            // Enum.GetValues yields each enum value once, in order of its numeric value. This
            // builds one reward object per value, so the Rewards list follows enum order, and
            // adding a value adds an object.
            foreach (WOFRewardType type in System.Enum.GetValues(typeof(WOFRewardType)))
            {
                var reward = Build.Add<WOFRewardItem>(type.ToString(), prefabs);
                reward.Type = type;
                reward.Object = reward.gameObject;
                // TextMesh is world-space text, not canvas UI, which matches these objects living
                // outside the canvas.
                reward.TitleText = Build.Add<TextMesh>("Title", reward.transform);
                reward.TitleText.text = type.ToString();
                // Only MallCredits and MallDollars get BodyText, and only PremiumGift gets
                // TitleIcon; for every other type these fields are left unset.
                if (type == WOFRewardType.MallCredits || type == WOFRewardType.MallDollars) reward.BodyText = Build.Add<TextMesh>("Amount", reward.transform);
                if (type == WOFRewardType.PremiumGift) reward.TitleIcon = Build.Add<SpriteRenderer>("Icon", reward.transform);
                init.RewardsInfo.Rewards.Add(reward.gameObject);
            }

            var lights = Build.Add<WOFRunningCirclesFX>("RunningLights", init.Spinner.transform, false);
            lights.Parent = lights.transform;
            lights.Prefab = Build.Add<SpriteRenderer>("Circle", prefabs).gameObject;
            // The lights object is activated only here, after Parent and Prefab are assigned, so
            // anything it runs on activation already sees both.
            lights.gameObject.SetActive(true);

            // The avatar is built with no parent, so it sits outside the canvas.
            init.AvatarDressingController = Avatar(null);

            var canvas = Build.Add<Canvas>("Canvas");
            init.TransformCanvas = (RectTransform)canvas.transform;
            // A chained assignment: TargetCloset and TransformClosetButton refer to the same
            // RectTransform.
            init.TargetCloset = init.TransformClosetButton = (RectTransform)Build.Image("ButtonCloset", canvas.transform).transform;
            init.TargetCloset.localPosition = new Vector3(-800, -450, 0);
            init.TargetStockroom = (RectTransform)Build.Image("ButtonStockroom", canvas.transform).transform;
            init.TargetStockroom.localPosition = new Vector3(-600, -450, 0);
            Build.Button("ButtonSpin", canvas.transform, "Spin", init.Spin);
            var freeSpins = Build.Button("ButtonFreeSpins", canvas.transform, "Free spin");
            // The FreeSpins component sits on its own button, and its OnClick is saved as a
            // persistent listener.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(freeSpins.onClick, freeSpins.gameObject.AddComponent<global::Scenes.Common.FreeSpins>().OnClick);
            Build.Button("ButtonHome", canvas.transform, "Home").gameObject.AddComponent<TransitionButton>().TargetScene = TransitionManager.Scene.Home;

            var view = Build.Add<WOFRewardView>("RewardView", prefabs);
            view.Lights = Build.Image("Lights", view.transform);
            view.ItemIcon = Build.Image("ItemIcon", view.transform);
            // The reward view is kept in the prefab holder and is referenced only as the prefab.
            init.RewardViewPrefab = view.gameObject;

            var popups = Build.Add<WOFPopups>("Popups", canvas.transform);
            // Icons are listed for four types. Mojo and Collection use generated sprites; credits
            // and coins are loaded from Resources, which returns null if the path is not found.
            popups.RewardIcons = new List<WOFPopups.PopUpRewardTypeIcon>
            {
                new WOFPopups.PopUpRewardTypeIcon { Type = WOFRewardType.Mojo, Icon = Art("Mojo") },
                new WOFPopups.PopUpRewardTypeIcon { Type = WOFRewardType.Collection, Icon = Art("Collection") },
                new WOFPopups.PopUpRewardTypeIcon { Type = WOFRewardType.MallCredits, Icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Credits") },
                new WOFPopups.PopUpRewardTypeIcon { Type = WOFRewardType.MallDollars, Icon = Resources.Load<Sprite>("Sprites/UI/Common/Icons/Coins") }
            };
            // Both popups are children of the Popups object, and each holds its own text and
            // buttons.
            popups.PopUpRewardObject = Build.Object("PopUpReward", popups.transform, false);
            popups.PopUpRewardIcon = Build.Image("RewardIcon", popups.PopUpRewardObject.transform);
            popups.PopUpRewardText = Build.Text("RewardText", popups.PopUpRewardObject.transform);
            popups.PopUpRewardAmount = Build.Text("RewardAmount", popups.PopUpRewardObject.transform);
            Build.Button("ButtonTellFriends", popups.PopUpRewardObject.transform, "Tell Friends", popups.OnButtonTellFriendsClick);
            Build.Button("ButtonSkip", popups.PopUpRewardObject.transform, "Skip", popups.OnButtonSkipClick);
            popups.PopUpFreeSpinObject = Build.Object("PopUpFreeSpin", popups.transform, false);
            Build.Text("Text", popups.PopUpFreeSpinObject.transform, "You got a free spin!");
            Build.Button("ButtonAccept", popups.PopUpFreeSpinObject.transform, "Accept", popups.OnButtonAcceptClick);

            // DailySpins is added to the Popups object.
            popups.gameObject.AddComponent<global::Scenes.Common.DailySpins>();
        }
    }
}
