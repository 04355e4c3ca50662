// Stand-in for the EasyTween UI animation package: OpenCloseObjectAnimation toggles its object
// open (active at once) and closed (made inactive when the duration ends); TweenRotation turns
// its object over its duration once enabled.
using System.Collections;
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    /// <summary>The animated object; its own when unset.</summary>
    public Transform rectTransform;
    public float duration = 1f;
    public bool unscaledTime;
    public bool isOpen;
    float closesAt = -1;

    GameObject Target => rectTransform != null ? rectTransform.gameObject : gameObject;

    void Awake() => isOpen = Target.activeSelf;

    public void OpenCloseObjectAnimation()
    {
        if (!isOpen)
        {
            isOpen = true;
            closesAt = -1;
            Target.SetActive(true);
        }
        else
        {
            isOpen = false;
            closesAt = Now + duration;
            Closer.Watch(this);
        }
    }

    float Now => unscaledTime ? Time.realtimeSinceStartup : Time.time;

    internal bool CloseDue()
    {
        if (isOpen || closesAt < 0) return true;
        if (Now < closesAt - 1e-4f) return false;
        closesAt = -1;
        Target.SetActive(false);
        return true;
    }

    public void SetAnimatioDuration(float value) => duration = value;
    public void SetUnscaledTimeAnimation(bool value) => unscaledTime = value;
    public bool IsObjectOpened() => isOpen;

    /// <summary>Runs the pending closes, so a panel's own deactivation can't stop them.</summary>
    class Closer : MonoBehaviour
    {
        static Closer instance;
        readonly System.Collections.Generic.List<EasyTween> pending = new System.Collections.Generic.List<EasyTween>();
        public static void Watch(EasyTween t)
        {
            if (!instance)
            {
                var go = new GameObject("EasyTweenCloser");
                instance = go.AddComponent<Closer>();
            }
            if (!instance.pending.Contains(t)) instance.pending.Add(t);
        }
        void Update() => pending.RemoveAll(t => !t || t.CloseDue());
    }
}

public class TweenRotation : MonoBehaviour
{
    public Vector3 from, to = new Vector3(90, 0, 0);
    public float duration = 1f;
    float elapsed;

    void OnEnable() => elapsed = 0;

    void Update()
    {
        if (elapsed >= duration) return;
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(elapsed / duration);
        transform.localEulerAngles = from + (to - from) * t;
    }
}
