// Part of the stand-in for the Unity engine: NavMesh, NavMeshPath, NavMeshHit and NavMeshObstacle. No
// navigation mesh is baked here (the level art is not here), so the whole ground counts as open: a path is
// the straight line from source to target, and the closest edge of the mesh is the point asked about.
namespace UnityEngine
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.m_Corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int passableMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; }

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }

        public void ClearCorners() { m_Corners = new Vector3[0]; }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }
}
