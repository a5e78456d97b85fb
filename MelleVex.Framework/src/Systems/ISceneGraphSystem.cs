/*
 * Describes a node as a matrix plus a position, rotation and size, and a system that adds nodes
 * under an integer parent and removes them by an integer.
 */
using MelleVex.FrameworkBase;
using MelleVex.FrameworkBase.Math;
using System;

namespace MelleVex.Framework.Systems
{
    public interface ISceneGraphNode
    {
        Matrix Matrix { get; set; }
        Vector3 Position { get; set; }
        Vector3 Rotation { get; set; }
        Vector3 Size { get; set; }
    }

    public interface ISceneGraphSystem : ISystem, IDisposable
    {        
        int AddNode(int parent, ISceneGraphNode node);
        void RemoveNode(int node);
    }
}
