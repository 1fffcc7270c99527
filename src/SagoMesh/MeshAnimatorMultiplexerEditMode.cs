/*
 * Two multiplexer edit modes, Animator and Everything.
 */
namespace SagoMesh
{
	public enum MeshAnimatorMultiplexerEditMode {
		Animator,
		Everything
	}
}
