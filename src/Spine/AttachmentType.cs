/*
 * Lists five attachment kinds, numbered from 0 in declared order.
 */
namespace Spine {
	public enum AttachmentType {
		Region, Boundingbox, Mesh, Linkedmesh, Path
	}
}
