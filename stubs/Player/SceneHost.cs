// Host stand-in: what a scene file gives its objects before Awake - the objects its fields point at, here blank
// GameObjects and UI kit widgets, and the children some classes find in their scene.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class SceneHost
{
    // The UI kit's classes: a field of one of these (or of a subclass) gets a widget of that type.
    static readonly string[] Kit = { "UIWidget", "UIRect", "UIWidgetContainer", "UIButton", "UIProgressBar", "UIToggle", "UIInput", "UIPopupList",
        "UIGrid", "UITable", "UIScrollView", "UIWrapContent", "UICenterOnChild", "UIPanel", "UIRoot", "UITweener", "UIPlayTween", "UIEventListener",
        "UILocalize", "UIDragScrollView" };

    // What a class's scene holds besides the class and its wired fields: children found with GetComponentInChildren, each with these components.
    static readonly Dictionary<Type, Type[][]> SceneChildren = new Dictionary<Type, Type[][]>
    {
        { typeof(SplashController), new[] { new[] { typeof(UITexture), typeof(AnimatedAlpha) } } }, // the fading logo
    };

    static bool IsKit(Type t) { for (; t != null; t = t.BaseType) if (Kit.Contains(t.Name)) return true; return false; }

    // Puts the components on a new GameObject as a scene would hold them: fields wired first, then Awake and OnEnable.
    public static T Open<T>(string name = null) where T : MonoBehaviour { return (T)Open(typeof(T), name); }
    public static MonoBehaviour Open(Type type, string name = null) { return Open(name ?? type.Name, type)[0]; }
    public static MonoBehaviour[] Open(string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var parts = types.Select(t => (MonoBehaviour)go.AddComponent(t)).ToArray();
        foreach (var p in parts) Wire(p);
        foreach (var t in types.Where(SceneChildren.ContainsKey))
            foreach (var components in SceneChildren[t])
            {
                var child = new GameObject(components[components.Length - 1].Name);
                child.transform.SetParent(go.transform, false);
                foreach (var c in components) child.AddComponent(c);
            }
        go.SetActive(true);
        return parts;
    }

    // Fills each empty GameObject, Transform, kit widget and engine component field with a blank child of that type.
    public static void Wire(Component target)
    {
        for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                var value = f.GetValue(target) as UnityEngine.Object;
                if (value != null) continue;
                var ft = f.FieldType;
                bool engine = ft.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract;
                if (ft != typeof(GameObject) && ft != typeof(Transform) && !engine && !(IsKit(ft) && !ft.IsAbstract)) continue;
                var child = new GameObject(f.Name);
                child.transform.SetParent(target.transform, false);
                f.SetValue(target, ft == typeof(GameObject) ? child : ft == typeof(Transform) ? (object)child.transform : child.AddComponent(ft));
            }
    }
}
