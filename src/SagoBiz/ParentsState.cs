/*
 * Four load states for parents content: unknown, loading, complete and error.
 */
namespace SagoBiz
{
	public enum ParentsState
	{
		Unknown,

		Loading,
		Complete,
		Error
	}
}
