// The avatar that every scene shows: a skeleton with a bone for each AvatarBoneType and a sub-bone for each piece id,
// the animator, the pose controller and the dressing controller.
using System;
using System.Collections.Generic;
using System.Linq;
using Ralleno.Common.Enums;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The bone each piece id (AvatarSubBoneType) hangs on.</summary>
        static AvatarBoneType BoneOf(int piece)
        {
            // Explicit ids are checked first, so e.g. 104 goes to HAIR even though the fallback
            // would give it FACE.
            switch (piece)
            {
                case 104: case 105: case 108: return AvatarBoneType.HAIR;
                case 197: case 202: case 606: return AvatarBoneType.ARM_RIGHT;
                case 198: case 203: case 505: case 607: return AvatarBoneType.FOREARM_RIGHT;
                case 506: case 608: return AvatarBoneType.HAND_RIGHT;
                case 199: case 204: case 603: return AvatarBoneType.ARM_LEFT;
                case 200: case 205: case 503: case 604: return AvatarBoneType.FOREARM_LEFT;
                case 504: case 605: return AvatarBoneType.HAND_LEFT;
                case 302: case 615: return AvatarBoneType.THIGH_RIGHT_FWD;
                case 303: case 616: return AvatarBoneType.THIGH_RIGHT_SIDE;
                case 306: case 609: return AvatarBoneType.THIGH_LEFT_FWD;
                case 307: case 610: return AvatarBoneType.THIGH_LEFT_SIDE;
                case 304: case 617: return AvatarBoneType.SHIN_RIGHT_FWD;
                case 305: case 618: return AvatarBoneType.SHIN_RIGHT_SIDE;
                case 308: case 611: return AvatarBoneType.SHIN_LEFT_FWD;
                case 309: case 612: return AvatarBoneType.SHIN_LEFT_SIDE;
                case 619: return AvatarBoneType.FOOT_RIGHT_FWD;
                case 620: case 623: case 624: return AvatarBoneType.FOOT_RIGHT_SIDE;
                case 613: return AvatarBoneType.FOOT_LEFT_FWD;
                case 614: case 621: case 622: return AvatarBoneType.FOOT_LEFT_SIDE;
                case 507: return AvatarBoneType.BAG;
                case 508: return AvatarBoneType.BAG_LEFT;
                case 502: return AvatarBoneType.NECK_ACCESSORY;
                case 207: return AvatarBoneType.BACK_ACCESSORY;
            }
            if (piece >= 401 && piece <= 424)
            {
                // Shoes: odd pairs forward, even pairs side; 401-404, 409-412, 417-420 right, the rest left.
                bool right = (piece - 401) % 8 < 4;
                bool forward = piece % 2 == 1;
                // E.g. 401: 0 % 8 < 4 and odd gives FOOT_RIGHT_FWD; 406: 5 % 8 = 5 and even gives
                // FOOT_LEFT_SIDE; 410: 9 % 8 = 1 and even gives FOOT_RIGHT_SIDE.
                return right ? (forward ? AvatarBoneType.FOOT_RIGHT_FWD : AvatarBoneType.FOOT_RIGHT_SIDE)
                             : (forward ? AvatarBoneType.FOOT_LEFT_FWD : AvatarBoneType.FOOT_LEFT_SIDE);
            }
            // Any other id below 200, and 601, goes on the face, everything else on the torso,
            // e.g. 150 gives FACE and 250 gives TORSO.
            return piece < 200 || piece == 601 ? AvatarBoneType.FACE : AvatarBoneType.TORSO;
        }

        static SpriteRenderer LegRenderer(SkeletonBone bone)
        {
            var renderer = bone.GameObject.AddComponent<SpriteRenderer>();
            // Each leg renderer sorts by its bone's RenderingPriority, which is the bone's enum
            // value times 100.
            renderer.sortingOrder = bone.RenderingPriority;
            return renderer;
        }

        /// <summary>An avatar under the parent, ready for AvatarDressingController.DressUpAvatar.</summary>
        public static AvatarDressingController Avatar(Transform parent, string name = "Avatar")
        {
            var root = Build.Object(name, parent);
            // The root's collider is what Host.Hit looks for, so pointer moves during drags can
            // land on the avatar.
            root.AddComponent<BoxCollider>();
            var skeleton = root.AddComponent<AvatarSkeleton>();
            // Distinct drops enum names that share a value, so each id gets one sub-bone; ordering
            // by value fixes the order of sub-bones under each bone.
            var pieces = Enum.GetValues(typeof(AvatarSubBoneType)).Cast<int>().Distinct().OrderBy(p => p).ToList();
            var bones = Enum.GetValues(typeof(AvatarBoneType)).Cast<AvatarBoneType>().ToList();
            // Every AvatarBoneType gets a child of the root, and under it a child per piece id
            // that BoneOf assigns to it; a bone with no pieces gets an empty list.
            skeleton.Bones = bones.Select(bone =>
            {
                var go = Build.Object(bone.ToString(), root.transform);
                return new SkeletonBone
                {
                    Bone = bone,
                    RenderingPriority = (int)bone * 100,
                    Transform = go.transform,
                    GameObject = go,
                    SubBones = pieces.Where(p => BoneOf(p) == bone).Select(p =>
                    {
                        var sub = Build.Object(((AvatarSubBoneType)p).ToString(), go.transform);
                        // Sub-bone priority is the id modulo 100, e.g. 617 gives 17, ranking
                        // pieces within their bone, while the bone itself takes its enum value
                        // times 100.
                        return new SkeletonSubBone { SubBone = (AvatarSubBoneType)p, RenderingPriority = p % 100, Transform = sub.transform, GameObject = sub };
                    }).ToList()
                };
            }).ToList();
            // Both leg sides are marked active.
            skeleton.ActiveLegs = AvatarSkeletonLegs.LEFT_SIDE | AvatarSkeletonLegs.RIGHT_SIDE;

            var animations = root.AddComponent<AvatarAnimationsController>();
            animations.Animator = root.AddComponent<Animator>();
            animations.TotalPoses = 3;

            // The legs' layer order, which the poses' animation events swap: a renderer on each leg bone.
            var layers = root.AddComponent<AvatarLayersOrderController>();
            // Only names with _LEFT_ inside match, e.g. THIGH_LEFT_FWD and FOOT_LEFT_SIDE;
            // ARM_LEFT, HAND_LEFT and BAG_LEFT end in LEFT and stay out, and the right group
            // follows the same rule.
            layers.LeftLegGroup = skeleton.Bones.Where(b => b.Bone.ToString().Contains("_LEFT_")).Select(LegRenderer).ToList();
            layers.RightLetGroup = skeleton.Bones.Where(b => b.Bone.ToString().Contains("_RIGHT_")).Select(LegRenderer).ToList();

            var dressing = root.AddComponent<AvatarDressingController>();
            dressing.AvatarParts = skeleton;
            dressing.AvatarAnimations = animations;
            // The asset list starts empty.
            dressing.Assets = new List<AvatarAsset>();
            return dressing;
        }
    }
}
