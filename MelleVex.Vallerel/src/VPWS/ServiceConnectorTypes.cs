/*
 * Callback type for service replies, and the status values a service connection can report.
 */
using MelleVex.Vallerel;
using System.Timers;

namespace MelleVex.Vallerel.VPWS {
	public delegate void ServiceConnectorResult(MelleVex.Vallerel.VPWS.Response.ResponseBase response);
	
	public enum ServiceStatus {
		Offline,
		Unknown,
		Online
	}
}
