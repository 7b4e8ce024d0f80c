using UnityEngine;

namespace FENLETRA.UIFrameWork_1
{
    /// <summary>
    /// 面板基类
    /// </summary>
    public abstract class UIBase : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        public CanvasGroup CanvasGroup {
            get {
                if (canvasGroup == null) {
                    canvasGroup = GetComponent<CanvasGroup> ();
                }
                return canvasGroup;
            }
        }

        /// <summary>
        /// 面板第一次创建
        /// </summary>
        public abstract void OnEnter ();
        /// <summary>
        /// 退出游戏时
        /// </summary>
        public abstract void OnExit ();
        /// <summary>
        /// 切到别的面板
        /// </summary>
        public abstract void OnPause ();
        /// <summary>
        /// 面板显示
        /// </summary>
        public abstract void OnResume ();
    }
}
