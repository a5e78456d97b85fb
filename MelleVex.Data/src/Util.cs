using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// Helpers shared by the element model: IDs, recursion, reflection, tweening and matrices.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// A new GUID in its 32-digit form with hyphens; it holds no dots, which separate the
        /// levels of collection IDs.
        /// </summary>
        public static string GenerateUniqueID()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Walks every descendant of the collection depth-first, handing each to the operation in
        /// one RecurseData (made here when null). Stops as soon as an operation sets Continue to false.
        /// </summary>
        public static void RecurseIntoCollection(ImmlElementCollection collection, RecurseData recurseData, RecurseOperationDelegate operation)
        {
            if (recurseData == null)
                recurseData = new RecurseData() { Continue = true };

            foreach (ImmlElement element in collection.Elements)
            {
                recurseData.ChildElement = element;
                operation(recurseData);
                if (!recurseData.Continue)
                    return;

                if (element is ImmlElementCollection)
                {
                    RecurseIntoCollection(element as ImmlElementCollection, recurseData, operation);
                    if (!recurseData.Continue)
                        return;
                }
            }
        }

        /// <summary>
        /// Follows a dotted property path such as "Material.Diffuse.Red" from the object. Returns the
        /// last property and, in owner, the object holding it; null when a step is missing.
        /// </summary>
        public static PropertyInfo GetProperty(object obj, string path, out object owner)
        {
            owner = null;
            if (obj == null || string.IsNullOrEmpty(path))
                return null;

            string[] names = path.Split('.');
            object current = obj;
            for (int i = 0; i < names.Length; i++)
            {
                if (current == null)
                    return null;
                PropertyInfo pi = current.GetType().GetProperty(names[i]);
                if (pi == null)
                    return null;
                if (i == names.Length - 1)
                {
                    owner = current;
                    return pi;
                }
                current = pi.GetValue(current, null);
            }
            return null;
        }

        /// <summary>
        /// The value at a dotted property path, or null when the path does not resolve.
        /// </summary>
        public static object GetPropertyValue(object obj, string path)
        {
            object owner;
            PropertyInfo pi = GetProperty(obj, path, out owner);
            if (pi == null)
                return null;
            return pi.GetValue(owner, null);
        }

        /// <summary>
        /// True once the value has reached or passed the destination, coming from the original.
        /// </summary>
        public static bool IsTweenComplete(float current, float destination, float original)
        {
            if (original <= destination)
                return current >= destination;
            return current <= destination;
        }

        public static bool IsTweenComplete(Vector3 current, Vector3 destination, Vector3 original)
        {
            return IsTweenComplete(current.X, destination.X, original.X) &&
                IsTweenComplete(current.Y, destination.Y, original.Y) &&
                IsTweenComplete(current.Z, destination.Z, original.Z);
        }

        public static bool IsTweenComplete(RGB current, RGB destination, RGB original)
        {
            return IsTweenComplete(current.Red, destination.Red, original.Red) &&
                IsTweenComplete(current.Green, destination.Green, original.Green) &&
                IsTweenComplete(current.Blue, destination.Blue, original.Blue);
        }

        /// <summary>
        /// The distance covered per millisecond to go from original to destination in totalMs;
        /// never negative, the caller picks the direction. An axis that doesn't move gets 0; a
        /// tween of no length gets the largest step, which the caller clamps to the destination.
        /// </summary>
        public static float CalcPerMsTween(float original, float destination, float current, float totalMs)
        {
            float distance = Math.Abs(destination - original);
            if (distance == 0)
                return 0;
            return totalMs > 0 ? distance / totalMs : float.MaxValue;
        }

        public static Matrix CreateMatrix(Vector3 position, Vector3 rotation)
        {
            return CreateMatrix(position, rotation, new Vector3(1f));
        }

        /// <summary>
        /// Scale, then rotation about Z, X and Y (radians), then translation: the inverse of the
        /// Y, X, Z order in which the controls undo a parent's rotation.
        /// </summary>
        public static Matrix CreateMatrix(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            Matrix matrix = Matrix.Scaling(scale) * Matrix.RotationZ(rotation.Z) *
                Matrix.RotationX(rotation.X) * Matrix.RotationY(rotation.Y);
            matrix.Translation = position;
            return matrix;
        }

        /// <summary>
        /// Creates an instance of the named class from the named loaded assembly through its
        /// parameterless constructor.
        /// </summary>
        public static object CreateObject(string className, string assemblyFullName)
        {
            return Activator.CreateInstance(_FindType(className, assemblyFullName));
        }

        /// <summary>
        /// True when the named loaded assembly holds a class of that name.
        /// </summary>
        public static bool ContainsObject(string className, string assemblyFullName)
        {
            return _FindType(className, assemblyFullName) != null;
        }

        /// <summary>
        /// Matches the full name first, then the plain class name of a creatable class.
        /// </summary>
        private static Type _FindType(string className, string assemblyFullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName != assemblyFullName)
                    continue;
                Type type = assembly.GetType(className);
                if (type != null)
                    return type;
                foreach (Type t in assembly.GetTypes())
                {
                    if (t.Name == className && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                        return t;
                }
            }
            return null;
        }

        /// <summary>
        /// Brings each angle (radians) within one turn, keeping its sign: 7 becomes 7 - 2π.
        /// </summary>
        public static Vector3 UnifyAngle(Vector3 angle)
        {
            float turn = (float)(Math.PI * 2);
            return new Vector3(angle.X % turn, angle.Y % turn, angle.Z % turn);
        }

        /// <summary>
        /// Lower-case hex of the MD5 of the text's UTF-8 bytes.
        /// </summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
