using System.Reflection;
using Pelvazo.Common.Scene;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Ui.Hud;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Views
{
    /// <summary>
    /// The puzzle screen's scene as its scene file laid it out: the GameContainer root "Scene",
    /// the header buttons GameView finds by path, the HUD prefab factory in the Hud layer, and the
    /// GameView in the UI layer with its buttons, counters and HUD icons wired.
    /// </summary>
    [Scene(name = "GameView")]
    public class GameScene : MonoBehaviour
    {
        [SerializeField] GameView view;
        [SerializeField] HudTurns turns;
        [SerializeField] HudTileMoveCounts tileMoveCounts;

        void Awake()
        {
            var container = gameObject.AddComponent<GameContainer>();
            var ui = container.GetLayer(UILayer.UI).transform;
            var buttons = Child(Child(ui, "Header"), "Buttons");
            Child(buttons, "ButtonPause").AddComponent<Button>();
            Child(buttons, "ButtonHint").AddComponent<Button>();
            Child(container.GetLayer(UILayer.Hud).transform, "HudPrefabFactory").AddComponent<HudPrefabFactory>();

            view.transform.SetParent(ui, false);
            turns.transform.SetParent(ui, false);
            tileMoveCounts.transform.SetParent(ui, false);
            view.turns = Hud(turns);
            view.tileMoveCounts = Hud(tileMoveCounts);
            Set("undoBtn", Child(buttons, "ButtonUndo"));
            Set("undoBuyBtn", Child(buttons, "ButtonBuyUndo"));
            var free = new GameObject[4];
            for (int i = 0; i < free.Length; i++)
                free[i] = Child(buttons, "ButtonUndoFree" + i);
            Set("undoFreeBtns", free);
            foreach (var name in new[] { "hudKey", "firstHudStar", "secondHudStar", "thirdHudStar" })
            {
                var hud = (Component)Field(name).GetValue(view);
                Hud(hud).AddComponent<ParticleSystem>();
                hud.transform.SetParent(container.GetLayer(UILayer.Hud).transform, false);
            }
        }

        static GameObject Child(Transform parent, string name)
        {
            var obj = new GameObject(name);
            obj.transform.SetParent(parent, false);
            return obj;
        }

        /// <summary>
        /// A button carries its Button and Image.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            var obj = Child(parent.transform, name);
            obj.AddComponent<Button>();
            obj.AddComponent<Image>();
            return obj;
        }

        /// <summary>
        /// A HUD view reads its Image from its own object.
        /// </summary>
        static GameObject Hud(Component hud)
        {
            if (hud.GetComponent<Image>() == null)
                hud.gameObject.AddComponent<Image>();
            return hud.gameObject;
        }

        static FieldInfo Field(string name)
        {
            return typeof(GameView).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        void Set(string name, object value)
        {
            Field(name).SetValue(view, value);
        }
    }
}
