/*
 * Passes through TemplateService's template connections unchanged, as a read-only collection.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TemplateManager
	{
		public static IReadOnlyCollection<Connection> Templates
		{
			get { return TemplateService.Templates; }
		}
	}
}
