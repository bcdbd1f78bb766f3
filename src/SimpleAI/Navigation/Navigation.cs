/*
 * Contracts for path planning over indexed nodes that have neighbors, blocked flags and G and H
 * costs; a path terrain adds position-to-node mapping, portal endpoints for smoothing a rough
 * path, bounds and floor checks, and heights.
 */
using UnityEngine;

namespace SimpleAI.Navigation
{
    public interface IHeightmap
    {
        float SampleHeight(ref Vector3 position);
    }

    public interface IPathTerrain : IPlanningWorld
    {
        int GetPathNodeIndex(ref Vector3 pos);
        Vector3 GetPathNodePos(int index);
        void ComputePortalsForPathSmoothing(Vector3[] roughPath, out Vector3[] aPortalLeftEndPts, out Vector3[] aPortalRightEndPts);
        bool IsInBoundsRef(ref Vector3 position);
        Vector3 GetValidPathFloorPos(Vector3 position);
        float GetTerrainHeight(ref Vector3 position);
    }

    public interface IPlanningWorld
    {
        /// <summary>
        /// The buffer is passed by ref, so an implementation may replace it.
        /// </summary>
        int GetNeighbors(int index, ref int[] neighbors);
        int GetMaxNeighborNumber();
        int GetNumNodes();
        float GetHCost(int startNodeIndex, int destNodeIndex);
        float GetGCost(int startNodeIndex, int destNodeIndex);
        bool IsNodeBlocked(int index);
    }
}
