using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers
{
    /// <summary>
    /// Base of every view: the root object that is shown, hidden and moved, and whether the view
    /// was initialized. It uses no Unity message methods, because subclasses declare their own
    /// private Awake, Update and OnDestroy.
    /// </summary>
    public abstract class UiBaseView : MonoBehaviour
    {
        public GameObject MainRoot;

        public bool Initialized { get; protected set; }
    }
}
