using UnityEngine;
using System.Collections.Generic;

namespace FENLETRA.UIFrameWork_1
{
    /// <summary>
    /// 面板管理
    /// </summary>
    public class UIManager : MonoBehaviour
    {
        public static UIManager Instance = null;
        private Dictionary<UIPanelType, UIBase> panelDict = new Dictionary<UIPanelType, UIBase> ();
        private UIBase currentPanel;

        private void Awake () {
            Instance = this;
        }

        /// <summary>
        /// 打开面板
        /// </summary>
        /// <param name="type">面板类型</param>
        /// <param name="isPauseCurrent">是否暂停当前面板</param>
        public void OpenUIPanel (UIPanelType type, bool isPauseCurrent = true) {
            if (currentPanel != null && isPauseCurrent) {
                currentPanel.OnPause ();
            }
            UIBase panel;
            if (!panelDict.TryGetValue (type, out panel)) {
                GameObject panelGO = Instantiate (Resources.Load<GameObject> ("UIPanel/" + type));
                panelGO.name = type.ToString ();
                panelGO.transform.SetParent (transform);
                panel = panelGO.GetComponent<UIBase> ();
                panelDict.Add (type, panel);
                panel.OnEnter ();
            }
            panel.OnResume ();
            currentPanel = panel;
        }

        /// <summary>
        /// 退出所有面板
        /// </summary>
        public void ExitAllUIPanel () {
            foreach (UIBase panel in panelDict.Values) {
                panel.OnExit ();
            }
        }
    }
}
