// The host's scene building: what a Unity scene file holds, built in code. A builder makes a scene's root
// inactive, adds the components and the structure the scripts index, then Finish fills every serialized
// reference left empty (the scene's own component of a project type if it has one, else a blank placeholder child
// named after the field; project [Serializable] classes made as Unity's serializer does) and activates the root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        Engine.RegisterScene("SplashScreen", SplashScreen);
        Engine.RegisterScene("Login", Login);
        Engine.RegisterScene("Lobby", Lobby);
        Engine.RegisterScene("GamePlay", GamePlay);
        Engine.RegisterScene("GameRoom", GameRoom);
    }

    /// <summary>
    /// The root starts inactive so that nothing under it is active in hierarchy while the builder
    /// is still wiring references; Finish activates it once every serialized field has a value.
    /// </summary>
    static GameObject Root(string name)
    {
        var root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local transform as created,
    /// and active only sets the child's own flag, so under the inactive root even an active child
    /// stays inactive in hierarchy until Finish runs.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Each call makes its own new child to carry the component, so two Add calls with one name
    /// give two siblings of that name.
    /// </summary>
    static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    /// <summary>
    /// The index is appended to the name from 0, e.g. Many&lt;Text&gt;(p, "Boot", 4) makes Boot0 to
    /// Boot3 in that order; a count of 0 gives an empty array and no children.
    /// </summary>
    static T[] Many<T>(GameObject parent, string name, int count, bool active = true) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => Add<T>(parent, name + i, active)).ToArray();
    }

    /// <summary>
    /// A sprite that holds only a name, which Host.Show prints as image=&lt;name&gt;.
    /// </summary>
    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    static void Finish(GameObject root)
    {
        // A queue rather than a fixed list, because Placeholder enqueues each MonoBehaviour it
        // creates, and that new component's own empty fields must be filled in turn.
        var queue = new Queue<MonoBehaviour>(root.GetComponentsInChildren<MonoBehaviour>(true));
        while (queue.Count > 0)
        {
            MonoBehaviour component = queue.Dequeue();
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                // Unity objects overload ==, so a destroyed object compares equal to null though
                // the reference isn't; both count as empty, while anything a builder already set
                // is kept.
                if (value != null && !(value is UnityEngine.Object o && o == null)) continue;
                object placeholder = Placeholder(root, component, field, queue);
                // A null result, for a reference type Placeholder can't make (a class from another
                // assembly, an abstract component), leaves the field empty.
                if (placeholder != null) field.SetValue(component, placeholder);
            }
        }
        root.SetActive(true);
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        // Climbs from the concrete type up to, but not including, MonoBehaviour; DeclaredOnly lets
        // each class in the chain yield its own private fields exactly once.
        for (; type != typeof(MonoBehaviour); type = type.BaseType)
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    yield return field;
    }

    /// <summary>
    /// Checks run in order and the first match wins, so a Sprite gets a blank sprite and a
    /// Transform an active child before the general component cases are reached.
    /// </summary>
    static object Placeholder(GameObject root, MonoBehaviour owner, FieldInfo field, Queue<MonoBehaviour> queue)
    {
        Type type = field.FieldType;
        if (type == typeof(string)) return "";
        if (type == typeof(AnimationCurve)) return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        if (type == typeof(Sprite)) return Blank(field.Name);
        if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        // Only classes from the assembly that declares SFS are built this way; a Serializable
        // class from elsewhere falls through and, not being a component, gives null.
        if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(SFS).Assembly && !type.IsSubclassOf(typeof(Component))) return Activator.CreateInstance(type);
        // A missing GameObject reference becomes an inactive child named after the field, so
        // nothing of it shows until a script activates it.
        if (type == typeof(GameObject)) return Child(owner.gameObject, field.Name, false);
        if (type == typeof(Transform)) return Child(owner.gameObject, field.Name).transform;
        if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
        // For a project component type the scene's existing instance, inactive ones included, is
        // shared rather than copied, e.g. a field typed as another of the scene's scripts gets the
        // one the builder added.
        if (type.Assembly == typeof(SFS).Assembly && root.GetComponentInChildren(type, true) is Component existing) return existing;
        // Otherwise a fresh child named after the field carries a new component; library
        // components such as Text or Image always take this path.
        Component made = Child(owner.gameObject, field.Name).AddComponent(type);
        if (made is MonoBehaviour behaviour) queue.Enqueue(behaviour);
        return made;
    }
}
