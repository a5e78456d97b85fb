/*
 * Callbacks for content load progress reports and loaded items.
 */
using Metaforics = Vallerel;

namespace MelleVex.Common.Content {
	public delegate void ContentLoadProgress(ContentProgressData progressData);
	public delegate void ItemLoadProgress(Metaforics.Item result);
}
