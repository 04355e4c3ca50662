// Scene 0, the main menu, built in code as the scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static GameHost.Build;

namespace GameHost
{
    public static class MenuScene
    {
        public static void Build()
        {
            // The fade panel starts open. It is handed to both MainMenuController and loading, so
            // both drive the same fade.
            var canvas = Obj("Canvas");
            var fade = Panel("FadePanel", canvas, open: true);
            fade.Add<PlayUIAnim>();

            // The main menu and its panels start inactive.
            var mainMenu = Obj("MainMenu", canvas, active: false);
            var mmc = mainMenu.Add<MainMenuController>();
            mainMenu.Add<AudioSource>();
            mmc.Button_Sound = Clip("ButtonSound", 0.2f);
            mmc.FadePanel = fade;

            mmc.MMPanel = Obj("MMPanel", mainMenu, active: false);
            // The staggered delays of 0.1, 0.2 and 0.3 make the three items animate one after
            // another.
            mmc.MMItems = new[] { MenuItem("PlayItem", mmc.MMPanel, 0.1f), MenuItem("SettingsItem", mmc.MMPanel, 0.2f), MenuItem("RateItem", mmc.MMPanel, 0.3f) };
            mmc.LSPanel = Obj("LSPanel", mainMenu, active: false);
            var back = MenuItem("BackItem", mmc.LSPanel, 0.1f);
            mmc.allLevels = new GameObject[10];
            // allLevels[i] holds button Level(i+1), so Level1 is at index 0. All ten buttons start
            // non-interactable.
            for (int i = 0; i < 10; i++) mmc.allLevels[i] = Btn("Level" + (i + 1), mmc.LSPanel, interactable: false).gameObject;
            // The back item is the only LSItem, and it is also loading's LevelSelectionBack.
            mmc.LSItems = new[] { back };

            var menuLoading = Obj("MenuLoading", mainMenu, active: false);
            var hints = menuLoading.Add<hintLoading>();
            hints.hint_text = Txt("HintText", menuLoading).gameObject;
            hints.hints = new[] { "Crouch to sneak behind guards.", "Buy lock picks to open locked cars.", "Throw a smoke bomb to lose the guards." };
            hints.isLinear = true;
            hints.hintsIndex = -1;
            Obj("Spinner", menuLoading).Add<RotateLoading>(r => r.speed = 150);
            mmc.loading = menuLoading;

            mmc.SettingsPanel = Panel("SettingsPanel", mainMenu);
            mmc.lowQ = Btn("LowQ", mmc.SettingsPanel);
            // The low-quality button starts interactable and the high-quality one does not.
            mmc.highQ = Btn("HighQ", mmc.SettingsPanel, interactable: false);
            mmc.RateUsPanel = Panel("RateUsPanel", mainMenu);
            mmc.RewardedVideoPopups = new GameObject[10];
            // Of the ten popup slots, only index 1 is filled; the rest stay null.
            mmc.RewardedVideoPopups[1] = Panel("RewardedPopup2", mainMenu);

            var loadingGo = Obj("Loading", canvas);
            loadingGo.Add<Image>();
            var load = loadingGo.Add<loading>();
            load.Mainmenu = mainMenu;
            load.fadePanel = fade;
            load.disclaimer = Obj("Disclaimer", loadingGo);
            load.LevelSelectionBack = back;

            var exitGo = Obj("Exit");
            exitGo.Add<exit>().ExitPanel = Panel("ExitPanel", exitGo);
        }

        /// <summary>
        /// Returns a panel with duration 0.5 and a PlayUIAnim that waits for the given delay.
        /// </summary>
        static GameObject MenuItem(string name, GameObject parent, float delay)
        {
            var item = Panel(name, parent, duration: 0.5f);
            item.Add<PlayUIAnim>(p => p.delay = delay);
            return item;
        }
    }
}
