// STAND-IN for the Windows service control manager (services.exe), which these machines do not have:
// Mono's System.ServiceProcess.ServiceController throws NotImplementedException on Linux, and the Index Manager
// Tool's Windows service tab polls it every second. This type, compiled into the tool under the same name, takes
// the place of the framework's: it knows the one service the tab controls ("Zallavio Index Manager Service 2021"),
// keeps its status in the tool's process and lets it be started and stopped. It runs no service. Other names
// give the InvalidOperationException that the real class gives for a service that is not installed.
using System.Collections.Generic;
using System.ComponentModel;

namespace System.ServiceProcess
{
	public class ServiceController : Component
	{
		/// <summary>The service the Windows service tab controls.</summary>
		public const string IndexServiceName = "Zallavio Index Manager Service 2021";

		private static readonly Dictionary<string, ServiceControllerStatus> services = new Dictionary<string, ServiceControllerStatus>(StringComparer.OrdinalIgnoreCase)
		{
			{ IndexServiceName, ServiceControllerStatus.Stopped }
		};

		private ServiceControllerStatus status;
		private bool known;

		public ServiceController()
		{
		}

		public ServiceController(string name)
		{
			ServiceName = name;
		}

		public string ServiceName { get; set; }

		public ServiceControllerStatus Status
		{
			get
			{
				if (!known)
					Refresh();
				return status;
			}
		}

		public void Refresh()
		{
			lock (services)
			{
				status = Lookup();
				known = true;
			}
		}

		public void Start()
		{
			lock (services)
			{
				if (Lookup() != ServiceControllerStatus.Stopped)
					throw new InvalidOperationException("Cannot start service " + ServiceName + " on computer '.': an instance of the service is already running.");
				services[ServiceName] = ServiceControllerStatus.Running;
				known = false;
			}
		}

		public void Stop()
		{
			lock (services)
			{
				if (Lookup() == ServiceControllerStatus.Stopped)
					throw new InvalidOperationException("Cannot stop " + ServiceName + " service on computer '.': the service has not been started.");
				services[ServiceName] = ServiceControllerStatus.Stopped;
				known = false;
			}
		}

		private ServiceControllerStatus Lookup()
		{
			ServiceControllerStatus current;
			if (ServiceName == null || !services.TryGetValue(ServiceName, out current))
				throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
			return current;
		}
	}
}
