/*
 * Holds at most one system per system type in a static map and chooses which registered systems
 * handle a given node type. Add throws on a second system of a type that is already present, and
 * Remove throws when the type is absent. Get returns null for a missing type, so a caller can
 * check before adding. GetSystems with a node type builds a new list in a fixed order and leaves
 * out any type that is not registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelleVex.FrameworkBase;

namespace MelleVex.Framework.Managers
{
    static class SystemManager
    {
        /// <summary>
        /// Being static, this one map is shared by every caller in the process.
        /// </summary>
        private static Dictionary<SystemType, ISystem> _Systems;

        static SystemManager()
        {
            _Systems = new Dictionary<SystemType, ISystem>();
        }

        internal static void Add(ISystem system)
        {
            if (_Systems.ContainsKey(system.SystemType))
            {
                throw new Exception("Only one System of each type is permitted. System of type : "+ system.SystemType +" already exists");
            }
            _Systems.Add(system.SystemType, system);
        }

        internal static void Remove(ISystem system)
        {
            if (!_Systems.ContainsKey(system.SystemType))
            {
                throw new Exception("System does not exist: " + system.Name);
            }
            // Removal goes by the system's type, so any system object with the same type removes
            // the registered one.
            _Systems.Remove(system.SystemType);
        }

        internal static ISystem Get(SystemType systemType)
        {
            if (!_Systems.ContainsKey(systemType))
            {
                return null;
            }

            return _Systems[systemType];
        }

        internal static List<ISystem> GetSystems()
        {
            // ToList returns a new list, so callers can iterate over it while the map changes.
            return _Systems.Values.ToList();
        }

        internal static List<ISystem> GetSystems(NodeType nodeType)
        {
            List<ISystem> result = new List<ISystem>();
            // Node types other than Dynamic and Complex fall through the switch and get an empty
            // list. For example, with only Graphics and Physics registered, Dynamic gives
            // [Graphics] and Complex gives [Graphics, Physics].
            switch (nodeType)
            {
                case (NodeType.Dynamic):
                    {
                        if (_Systems.ContainsKey(SystemType.Graphics))
                        {
                            result.Add(_Systems[SystemType.Graphics]);
                        }
                        if (_Systems.ContainsKey(SystemType.SceneGraph))
                        {
                            result.Add(_Systems[SystemType.SceneGraph]);
                        }

                        break;
                    }
                // The list keeps this order: Graphics, SceneGraph, Physics, Animation, Sound,
                // Input.
                case (NodeType.Complex):
                    {
                        if (_Systems.ContainsKey(SystemType.Graphics))
                        {
                            result.Add(_Systems[SystemType.Graphics]);
                        }
                        if (_Systems.ContainsKey(SystemType.SceneGraph))
                        {
                            result.Add(_Systems[SystemType.SceneGraph]);
                        }
                        if (_Systems.ContainsKey(SystemType.Physics))
                        {
                            result.Add(_Systems[SystemType.Physics]);
                        }
                        if (_Systems.ContainsKey(SystemType.Animation))
                        {
                            result.Add(_Systems[SystemType.Animation]);
                        }
                        if (_Systems.ContainsKey(SystemType.Sound))
                        {
                            result.Add(_Systems[SystemType.Sound]);
                        }
                        if (_Systems.ContainsKey(SystemType.Input))
                        {
                            result.Add(_Systems[SystemType.Input]);
                        }
                        break;
                    }
            }

            return result;
        }
    }
}
