// The Neighbors scene (neighbours and requests on one tab, Facebook friends on the other) and its cell prefab.
using Ralleno.Scenes.Neighbors;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        [Scene("Neighbors")]
        static void Neighbors()
        {
            Camera();
            var canvas = Build.Add<Canvas>("Canvas").transform;
            var controller = canvas.gameObject.AddComponent<Controller>();
            // The two tab buttons are stored on the controller; the list below is not tied to
            // either tab here.
            controller.NeighborsTab = Build.Button("NeighborsTab", canvas, "Neighbors");
            controller.FriendsTab = Build.Button("FriendsTab", canvas, "Friends");
            var list = Build.Add<LoopVerticalScrollRect>("People", canvas);
            list.content = (RectTransform)Build.Add<VerticalLayoutGroup>("Content", list.transform).transform;
            // This name must match the path in the Prefab attribute on NeighborCell.
            list.prefabSource.prefabName = "Prefabs/Neighbors/Cell";
            controller.LoopScrollRect = list;
            BackToHome(canvas);
        }

        [Prefab("Prefabs/Neighbors/Cell")]
        static GameObject NeighborCell()
        {
            // UserData and UserInvite are sibling groups under the cell. The photo, name, level
            // and the two buttons belong to UserData; the invite text and the Add button belong to
            // UserInvite.
            var cell = Build.Add<Cell>("Cell");
            cell.Background = Build.Image("Background", cell.transform);
            // The Button is added to the Background image's object, so the whole background is
            // clickable.
            cell.BackgroundButton = cell.Background.gameObject.AddComponent<Button>();
            cell.UserData = Build.Object("UserData", cell.transform);
            cell.Photo = Build.Image("Photo", cell.UserData.transform);
            cell.LoadingImage = Build.Image("Loading", cell.UserData.transform);
            // A Filled image shows only the fraction set in its fillAmount.
            cell.LoadingImage.type = Image.Type.Filled;
            cell.Name = Build.Text("Name", cell.UserData.transform);
            cell.Level = Build.Object("Level", cell.UserData.transform);
            cell.ActionButton = Build.Button("ActionButton", cell.UserData.transform, "");
            cell.DeclineButton = Build.Button("DeclineButton", cell.UserData.transform, "Decline");
            cell.UserInvite = Build.Object("UserInvite", cell.transform);
            Build.Text("Text", cell.UserInvite.transform, "Invite your friends");
            cell.Add = Build.Button("Add", cell.UserInvite.transform, "Invite");
            return cell.gameObject;
        }
    }
}
