/*
 * Creates objects and components for the prefab and popup builders, and fills a component's empty
 * object fields by reflection. The generic AddComponent<T> and Resources.Load<T> are found once as
 * open method definitions, then closed over each field's runtime type, which is only known as a
 * System.Type. Fill places every GameObject, Transform or component it creates on its own child,
 * made by Child and named after the field.
 */
using System.Reflection;
using UnityEngine;

// Small helpers the scene and prefab builders share.
static class Build
{
    /// <summary>
    /// AddComponent&lt;T&gt;() takes no parameters and Load&lt;T&gt;(string path) takes one, so the
    /// parameter count tells each generic form apart from other generic overloads of the same name.
    /// </summary>
    static readonly MethodInfo _add = Generic(typeof(GameObject), "AddComponent", 0);
    static readonly MethodInfo _load = Generic(typeof(Resources), "Load", 1);

    static MethodInfo Generic(System.Type p_type, string p_name, int p_params)
    {
        // Requiring IsGenericMethodDefinition rules out non-generic overloads such as
        // AddComponent(Type) or Load(string) that share a parameter count; Find returns null when
        // nothing matches.
        return System.Array.Find(p_type.GetMethods(), m => m.Name == p_name && m.IsGenericMethodDefinition && m.GetParameters().Length == p_params);
    }

    // A new object under p_parent (null: a scene root), local pose zero.
    public static GameObject Child(GameObject p_parent, string p_name)
    {
        GameObject go = new GameObject(p_name);
        if (p_parent != null)
        {
            // Passing false keeps the new object's local values as they are, instead of changing
            // them to hold its world pose under the parent.
            go.transform.SetParent(p_parent.transform, false);
        }
        return go;
    }

    public static T Add<T>(GameObject p_go) where T : Component
    {
        return p_go.AddComponent<T>();
    }

    // Gives each null public UnityEngine.Object field a child object, a child's component, or an art placeholder.
    public static T Fill<T>(T p_component) where T : Component
    {
        foreach (FieldInfo field in p_component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            System.Type type = field.FieldType;
            // Fields that are not UnityEngine.Object references, and fields already assigned, are
            // left as they are, so builders can set parts by hand before calling Fill.
            if (!typeof(Object).IsAssignableFrom(type) || (field.GetValue(p_component) as Object) != null)
            {
                continue;
            }
            if (type == typeof(GameObject))
            {
                field.SetValue(p_component, Child(p_component.gameObject, field.Name));
            }
            else if (type == typeof(Transform))
            {
                field.SetValue(p_component, Child(p_component.gameObject, field.Name).transform);
            }
            else if (typeof(Component).IsAssignableFrom(type))
            {
                // Abstract component types are skipped and the field stays null.
                if (!type.IsAbstract)
                {
                    // The null argument array fits AddComponent<T>(), which takes none.
                    field.SetValue(p_component, _add.MakeGenericMethod(type).Invoke(Child(p_component.gameObject, field.Name), null));
                }
            }
            else if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // Other asset fields load from Resources by the field's own name; for example, a
                // Sprite field m_icon becomes Resources.Load<Sprite>("m_icon"). ScriptableObject
                // fields stay null.
                field.SetValue(p_component, _load.MakeGenericMethod(type).Invoke(null, new object[] { field.Name }));
            }
        }
        return p_component;
    }
}
