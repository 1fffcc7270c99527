/*
 * Four load states for promo content: unknown, loading, complete and error.
 */
namespace SagoBiz
{
	public enum PromoState
	{
		Unknown,

		Loading,
		Complete,
		Error
	}
}
