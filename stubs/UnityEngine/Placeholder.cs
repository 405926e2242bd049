// Stand-in for the Unity engine (namespace UnityEngine): filled by the engine stand-in's work.
namespace UnityEngine { }
