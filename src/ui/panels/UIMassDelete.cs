/*
 * Runs a building-removal mode. Open clears the selection, switches the game to delete selection
 * and locks the main control button, and the game then passes each picked tile to OnSelectTile. A
 * picked tile with a deletable building is highlighted and either removed at once, when
 * auto-delete is on, or held until the confirm dialog is accepted; each removal saves the game.
 * CloseWindow restores tile selection, reselects the last picked tile and unlocks the control
 * button.
 */
using TMPro;
using meldenex.control;
using meldenex.map;
using meldenex.data.location;

using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIMassDelete : UIWindow
    {
        public Toggle AutoDelete;
        public Button close;
        public UIConfirm deleteConfirm;

        private Tile _tile;

        public UIMassDelete()
        {
        }

        void Awake()
        {
            deleteConfirm.confirmed += OnDeleteConfirm;
            close.onClick.AddListener(CloseWindow);
        }

        public void Open()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                GameControl.game.SelectNone();
                GameControl.game.DeleteSelectMode();
                GameControl.game.uiGame.openControl.interactable = false;
                OpenWindow();
            }
            else
            {
                CloseWindow();
            }
        }

        public void OnSelectTile(Tile tile)
        {
            // Stored before CanDelete runs because CanDelete reads _tile; tiles without buildings
            // are still stored, so closing reselects them.
            _tile = tile;

            // hasBuilding is checked first, so CanDelete only reads the building of a tile that
            // has one.
            if (tile.hasBuilding && CanDelete())
            {
                GameControl.game.OnHighlightTile(tile);

                if (AutoDelete.isOn)
                {
                    DeleteBuilding();
                }
                else
                {
                    deleteConfirm.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Metropolis and Unlock buildings are protected; every other building type can be removed.
        /// </summary>
        private bool CanDelete()
        {
            switch (_tile.building.type)
            {
                case data.BuildingType.Metropolis:
                    return false;
                case data.BuildingType.Unlock:
                    return false;
            }

            return true;
        }

        private void OnDeleteConfirm()
        {
            deleteConfirm.gameObject.SetActive(false);
            DeleteBuilding();
        }

        private void DeleteBuilding()
        {
            GameControl.game.map.DeleteBuilding(_tile);
            // Saving right after each removal keeps deletions from being lost if the game stops
            // before the next save.
            GameControl.game.Save();
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
            // Selection mode is restored before reselecting, so the last tile is picked up as a
            // normal selection.
            GameControl.game.TileSelectMode();

            if (_tile != null)
            {
                GameControl.game.OnSelectTile(_tile);
            }

            _tile = null;
            GameControl.game.uiGame.openControl.interactable = true;

        }
    }
}
