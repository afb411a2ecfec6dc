// Stand-in for the Unity engine's object copying behind Instantiate (UnityEngine): copies a GameObject hierarchy
// with every component and the field values Unity would serialize, pointing references into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int kMaxDepth = 8;
        const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly mStubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> mFieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Each source object gets one copy, so two fields that share a plain serializable
            // object still share its copy here. Unity's serializer instead gives each field its
            // own copy unless the field is marked [SerializeReference].
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return CloneAsset(original, map);

            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.mSuspend++;
            try
            {
                root = CopyObject(source, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                    if (pair.Key is Behaviour b)
                        ((Behaviour)pair.Value).mEnabled = b.mEnabled;
                }
                Func<Object, Object> remap = o => !ReferenceEquals(o, null) && map.TryGetValue(o, out object c) ? (Object)c : o;
                foreach (var pair in pairs)
                {
                    try { pair.Value.OnCopiedFrom(pair.Key, remap); }
                    catch (Exception e) { PlayerRuntime.LogException(e); }
                }

                Transform from = source.transform, to = root.transform;
                bool local = parent != null && !worldStays && position == null;
                if (parent != null)
                    to.SetParent(parent, !local);
                if (local)
                {
                    to.mLocalPosition = from.mLocalPosition;
                    to.mLocalRotation = from.mLocalRotation;
                }
                else
                {
                    to.position = position ?? from.position;
                    to.rotation = rotation ?? from.rotation;
                }
            }
            finally { Engine.mSuspend--; }

            Engine.Sync(root);
            return (Object)map[original];
        }

        static GameObject CopyObject(GameObject from, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var to = new GameObject(from.name);
            to.mActiveSelf = from.mActiveSelf;
            to.layer = from.layer;
            to.isStatic = from.isStatic;
            to.tag = from.tag;
            map[from] = to;
            map[from.transform] = to.transform;
            to.transform.mLocalPosition = from.transform.mLocalPosition;
            to.transform.mLocalRotation = from.transform.mLocalRotation;
            to.transform.mLocalScale = from.transform.mLocalScale;
            foreach (Component c in from.mComponents)
            {
                if (c is Transform || c.mDestroyed)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                to.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in from.transform.mChildren)
            {
                GameObject childCopy = CopyObject(child.gameObject, map, pairs);
                childCopy.transform.mParent = to.transform;
                to.transform.mChildren.Add(childCopy.transform);
            }
            return to;
        }

        static Object CloneAsset(Object original, Dictionary<object, object> map)
        {
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            copy.NewIdentity();
            CopyFields(original, copy, map, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Copies the fields Unity would keep: for stand-in types (this assembly) every field, since their state is
        // inspector/engine data; for game types public and [SerializeField] fields of serializable types.
        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
                f.SetValue(to, Convert(f.GetValue(from), map, depth));
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (mFieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool stub = t.Assembly == mStubs;
                foreach (FieldInfo f in t.GetFields(kFields))
                {
                    if (!f.IsLiteral && (stub || IsSerialized(f)))
                        list.Add(f);
                }
            }
            return mFieldCache[type] = list.ToArray();
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                return false;
            return IsSerializable(f.FieldType, true);
        }

        static bool IsSerializable(Type t, bool container)
        {
            // Any struct passes this test, so a field of a custom struct without [Serializable] is
            // copied here, though Unity's serializer leaves it out.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
                return false;
            if (t.IsArray)
                return container && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return container && IsSerializable(t.GetGenericArguments()[0], false);
            return !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Convert(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            if (map.TryGetValue(value, out object done))
                return done;
            if (value is Object)
                return value;   // outside the copied hierarchy: kept
            if (depth > kMaxDepth)
                return value;
            Type t = value.GetType();
            if (value is Array array)
            {
                Type element = t.GetElementType();
                if (t.GetArrayRank() != 1 || element.IsValueType || element == typeof(string))
                    return map[value] = array.Clone();
                Array copy = Array.CreateInstance(element, array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Convert(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type generic = t.IsGenericType ? t.GetGenericTypeDefinition() : null;
            if (generic == typeof(List<>) || generic == typeof(Dictionary<,>))
            {
                object copy = Activator.CreateInstance(t);
                map[value] = copy;
                if (value is IList list)
                    foreach (object item in list)
                        ((IList)copy).Add(Convert(item, map, depth + 1));
                else
                    foreach (DictionaryEntry e in (IDictionary)value)
                        ((IDictionary)copy)[Convert(e.Key, map, depth + 1)] = Convert(e.Value, map, depth + 1);
                return copy;
            }
            if (value is Delegate d)
                return RemapDelegate(d, map);
            if (t.Assembly != mStubs && !IsSerializable(t, false))
                return value;   // shared
            object clone = RuntimeHelpers.GetUninitializedObject(t);
            map[value] = clone;
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }

        // A delegate on an object of the copied hierarchy is bound to its copy; others are kept.
        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
                result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out object target)
                    ? Delegate.CreateDelegate(part.GetType(), target, part.Method) : part);
            return result;
        }
    }
}
