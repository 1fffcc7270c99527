/*
 * Four service states: unknown, loading, complete and error.
 */
namespace SagoBiz
{
	public enum ServiceState
	{
		Unknown,

		Loading,
		Complete,
		Error
	}
}
