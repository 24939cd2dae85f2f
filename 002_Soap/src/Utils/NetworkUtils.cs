/*
 * Watches OS network-availability changes, logs each one, and publishes whether the internet is
 * reachable through the application's event aggregator; a lost network also prompts SignalR
 * reconnection handling.
 */
using System.Net.NetworkInformation;
using Soap.Events.General;
using Soap.Revit.Applications;
using Soap.SignalR;
using Soap.SyncTrafficManager.Managers;
using Yort.Ntp;

namespace Soap.Utils;

public static class NetworkUtils
{
	public static void EnsureInternetConnectivity()
	{
		// Each call adds another handler, so the callback then runs once per call.
		NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
	}
	private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
	{
		var tracker = OperationTracker.NewEntry();
		ClientSyncManager.Instance.AddLog(tracker, "NetworkUtils", "NetworkChange_NetworkAvailabilityChanged(), isNetworkAvailable: " + e?.IsAvailable);

		// Stays false whenever the network is reported unavailable.
		var isInternetConnected = false;
		if (e.IsAvailable)
		{
			isInternetConnected = InternetConnection.IsConnectedToInternet();
		}
		else
		{
			SignalRConnectionManager.Instance.EnsureReconnecting(tracker.Forward());
		}

		SoapApplication.EventAggregator.GetEvent<InternetAvailabilityChangedEvent>().Publish(isInternetConnected);
	}
	public static bool IsInternetConnected => InternetConnection.IsConnectedToInternet();
}
