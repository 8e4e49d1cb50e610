// The start's one building helper: named objects with their components, as a scene or prefab would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    internal static class Make
    {
        /// <summary>
        /// A new object named name under parent (a root when null) with the components given; a UI
        /// object (ui) has a RectTransform.
        /// </summary>
        public static GameObject Node(string name, Transform parent, bool ui, params Type[] components)
        {
            GameObject go = ui ? new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray()) : new GameObject(name, components);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        /// <summary>A UI object with the components given.</summary>
        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            return Node(name, parent, true, components);
        }

        /// <summary>A UI object holding one component, returned.</summary>
        public static T Ui<T>(string name, Transform parent) where T : Component
        {
            return Ui(name, parent, typeof(T)).GetComponent<T>();
        }

        /// <summary>The object, made inactive (a panel, a popup or a part shown later).</summary>
        public static GameObject Off(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>A button as Unity makes one (image, label) with the Animator of an animated button, and the components given.</summary>
        public static Button UiButton(string name, Transform parent, params Type[] components)
        {
            GameObject go = Ui(name, parent, new[] { typeof(Image), typeof(Button), typeof(Animator) }.Concat(components).ToArray());
            Ui("Text", go.transform, typeof(Text));
            return go.GetComponent<Button>();
        }

        /// <summary>A scroll view as Unity makes one: its content and its vertical scrollbar.</summary>
        public static ScrollRect Scroll(string name, Transform parent)
        {
            ScrollRect scroll = Ui<ScrollRect>(name, parent);
            scroll.content = Ui("Content", scroll.transform, typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
            scroll.verticalScrollbar = Ui<Scrollbar>("Scrollbar", scroll.transform);
            return scroll;
        }

        /// <summary>A prefab asset (outside the scene) that a serialized field refers to, built once.</summary>
        public static GameObject Asset(string name, Func<GameObject> build)
        {
            Resources.Register("Start/" + name, build);
            return Resources.Load<GameObject>("Start/" + name);
        }

        /// <summary>Sets a serialized private field, as the Inspector would.</summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Fills the empty Button and ScrollRect fields and the fields of the project's own component types of the behaviours
        /// under root (and of those it adds, a few levels down) with a child named after the field, as the
        /// prefab would hold them; a button is one as Unity makes it, animated (panels wire their listeners only to
        /// those). The engine fills the other engine-type fields with blank placeholders.
        /// </summary>
        public static GameObject Fill(GameObject root)
        {
            var todo = new Queue<KeyValuePair<MonoBehaviour, int>>(root.GetComponentsInChildren<MonoBehaviour>(true).Select(b => new KeyValuePair<MonoBehaviour, int>(b, 0)));
            while (todo.Count > 0)
            {
                MonoBehaviour b = todo.Peek().Key;
                int depth = todo.Dequeue().Value;
                for (Type t = b.GetType(); depth < 3 && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Type type = f.FieldType;
                        bool own = type.IsSubclassOf(typeof(MonoBehaviour)) && !type.IsAbstract && type.Assembly != typeof(MonoBehaviour).Assembly && !type.IsInstanceOfType(b);
                        if ((own || type == typeof(Button) || type == typeof(ScrollRect)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(b) as UnityEngine.Object == null)
                        {
                            GameObject go = type == typeof(Button) ? UiButton(f.Name, b.transform).gameObject : type == typeof(ScrollRect) ? Scroll(f.Name, b.transform).gameObject : Ui(f.Name, b.transform, type);
                            f.SetValue(b, go.GetComponent(type));
                            foreach (MonoBehaviour added in go.GetComponents<MonoBehaviour>())
                            {
                                todo.Enqueue(new KeyValuePair<MonoBehaviour, int>(added, depth + 1));
                            }
                        }
                    }
                }
            }
            return root;
        }
    }
}
