/*
 * Shared contract that lets the generic file loop read the target document id from either message
 * type.
 */
namespace Connector.Modules.PelroRo.Core.Aperaks
{
	interface IAperak
	{
		long DocumentId { get; set; }
	}
}
