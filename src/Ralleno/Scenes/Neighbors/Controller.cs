/*
 * Drives the neighbors screen, where two tab buttons switch between a neighbors list and a friends
 * list. Each list is built from the shared FriendController friend list into People and handed to
 * a recycling vertical scroll view. A refill sets the view's row count and its cell-creation hook,
 * and every cell that is created gets OnCellIndexChangedAction. When the view gives a cell a row
 * index, the controller reads People at that index and calls Cell.SetData. After an accept or a
 * decline, cells call RefillNeighbors through the static Instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ralleno.Common.Enums;
using Ralleno.Controllers;
using Ralleno.Entities.User;
using Ralleno.Managers;
using UnityEngine;
using UnityEngine.UI;
using Friend = Ralleno.Entities.User.Friend;

namespace Ralleno.Scenes.Neighbors
{
    public class Controller : MonoBehaviour
    {

        #region Global Variables
        /// <summary>
        /// Gets or sets the loop scroll rect.
        /// </summary>
        public LoopVerticalScrollRect LoopScrollRect;

        /// <summary>
        /// Gets or sets the people.
        /// </summary>
        public List<Friend> People;

        /// <summary>
        /// Gets or sets the neighbors tab.
        /// </summary>
        public Button NeighborsTab;
        /// <summary>
        /// Gets or sets the friends tab.
        /// </summary>
        public Button FriendsTab;
        /// <summary>
        /// Gets or sets the tab.
        /// </summary>
        public NeighborsSceneCategory ActiveTab;
        #endregion
        #region Singleton
        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static Controller Instance { get; private set; }
        #endregion
        #region Event Functions
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // The first instance is kept; any later copy destroys its own GameObject and stops
            // there.
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }
        
        private void OnEnable()
        {
            // Lambdas cannot be removed one by one, so OnDisable calls RemoveAllListeners, which
            // clears every listener added at runtime on both tabs.
            NeighborsTab.onClick
                .AddListener(() => OnTabClick(NeighborsSceneCategory.Neighbors));

            FriendsTab.onClick
                .AddListener(() => OnTabClick(NeighborsSceneCategory.Friends));
        }

        private void OnDisable()
        {
            NeighborsTab.onClick.RemoveAllListeners();

            FriendsTab.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Start is called on the frame when a script is enabled just before
        /// any of the Update methods is called the first time.
        /// </summary>
        private void Start()
        {
            // This skips OnTabClick and its check for the current tab, and it leaves ActiveTab at
            // whatever value the field already holds.
            ActivateTab(NeighborsSceneCategory.Neighbors);
        }
        #endregion

        #region Public Methods
        public void RefillNeighbors()
        {
            // This placeholder has IsNew set, so the first row shows the invite layout instead of
            // a user.
            var invite = new Friend { IsNew = true };

            // The list is ordered as the invite row, then requests sorted by name, then neighbors
            // sorted by name; for example, requests Zoe and Amy with neighbor Bob give invite,
            // Amy, Zoe, Bob, which is 4 rows.
            var requests = FriendController.Instance.Friends
                .Where(f => f.Type == NeighborsSceneActionButtonType.Request)
                .OrderBy(n => n.Name)
                .ToList();

            var neighbors = FriendController.Instance.Friends
                .Where(f => f.Type == NeighborsSceneActionButtonType.Neighbor)
                .OrderBy(n => n.Name)
                .ToList();

            var list = new List<Friend>();
            list.Add(invite);
            list.AddRange(requests);
            list.AddRange(neighbors);

            People = list;

            // Calling GetComponent on the field returns the scroll rect on that same GameObject.
            var loopScrollRect = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
            // The cells are cleared before the new count is set, and RefillCells(0) then rebuilds
            // the view from the top row.
            loopScrollRect.ClearCells();
            loopScrollRect.OnCellCreatedAction = OnCellCreated;
            loopScrollRect.totalCount = People.Count;
            loopScrollRect.RefillCells(0);
        }

        public void RefillFriends()
        {
            // The friends tab shows only Friend entries sorted by name, with no invite row.
            People = FriendController.Instance.Friends
                .Where(f => f.Type == NeighborsSceneActionButtonType.Friend)
                .OrderBy(n => n.Name)
                .ToList();

            var loopScrollRect = LoopScrollRect.GetComponent<LoopVerticalScrollRect>();
            loopScrollRect.ClearCells();
            loopScrollRect.OnCellCreatedAction = OnCellCreated;
            loopScrollRect.totalCount = People.Count;
            loopScrollRect.RefillCells(0);
        }
        #endregion
        
        #region Utils

        /// <summary>
        /// Called when [cell created].
        /// </summary>
        /// <param name="cell">The cell.</param>
        private void OnCellCreated(GameObject cell)
        {
            var cellInstance = cell.GetComponent<Cell>();
            // The hook is set once, when a cell is created, and a recycled cell keeps it.
            cellInstance.OnIndexChangedAction = OnCellIndexChangedAction;
        }

        /// <summary>
        /// Called when [cell index changed action].
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="index">The index.</param>
        private void OnCellIndexChangedAction(GameObject cell, int index)
        {
            var cellInstance = cell.GetComponent<Cell>();
            var friend = new Friend();

            // ElementAtOrDefault gives null instead of throwing; with 3 people and index 3, an
            // empty Friend is sent, so the cell shows the user-data layout with blank fields.
            if (People.ElementAtOrDefault(index) != null)
            {
                friend = People[index];    
            }

            cellInstance.SetData(friend);
        }

        private void OnTabClick(NeighborsSceneCategory tab)
        {
            // Clicking the tab that is already active does not rebuild the list.
            if (ActiveTab == tab)
            {
                return;
            }

            ActiveTab = tab;
            ActivateTab(tab);
        }

        private void ActivateTab(NeighborsSceneCategory tab)
        {
            // The tab sprites are loaded from Resources each time a tab is activated.
            var neighborButton = NeighborsTab.GetComponent<Image>();
            var neighborButtonIcon = Resources.Load<Sprite>("Sprites/Neighbors/neighbors_tab_icon");
            var neighborButtonIconActive = Resources.Load<Sprite>("Sprites/Neighbors/neighbors_tab_active_icon");

            var friendButton = FriendsTab.GetComponent<Image>();
            var friendButtonIcon = Resources.Load<Sprite>("Sprites/Neighbors/friends_tab_icon");
            var friendButtonIconActive = Resources.Load<Sprite>("Sprites/Neighbors/friends_tab_active_icon");

            // A category not listed here leaves both sprites and the list as they were.
            switch (tab)
            {
                case NeighborsSceneCategory.Neighbors:
                    neighborButton.sprite = neighborButtonIconActive;
                    friendButton.sprite = friendButtonIcon;
                    RefillNeighbors();
                    break;
                case NeighborsSceneCategory.Friends:
                    neighborButton.sprite = neighborButtonIcon;
                    friendButton.sprite = friendButtonIconActive;
                    RefillFriends();
                    break;
            }
        }
        #endregion
    }
}
