/*
 * Declares a .NET binding for a Java interface. Each Register attribute maps a member to its Java
 * name and JNI signature, and names a connector method on the invoker type through which Java
 * calls reach a .NET implementation.
 */
using Android.Content;
using Android.Runtime;
using Java.Interop;
using System;
using System.Runtime.CompilerServices;

namespace AltBeaconOrg.BoundBeacon
{
	/// <summary>
	/// The third argument names the invoker class that wraps Java objects implementing this
	/// interface.
	/// </summary>
	[Register("org/altbeacon/beacon/InternalBeaconConsumer", "", "AltBeaconOrg.BoundBeacon.IInternalBeaconConsumerInvoker")]
	public interface IInternalBeaconConsumer : IJavaObject, System.IDisposable, IJavaPeerable
	{
		Android.Content.Context ApplicationContext
		{
			[Register("getApplicationContext", "()Landroid/content/Context;", "GetGetApplicationContextHandler:AltBeaconOrg.BoundBeacon.IInternalBeaconConsumerInvoker, AndroidAltBeaconLibrary")]
			get;
		}

		/// <summary>
		/// The JNI signature takes an Intent, a ServiceConnection and an int, and returns a
		/// boolean.
		/// </summary>
		[Register("bindService", "(Landroid/content/Intent;Landroid/content/ServiceConnection;I)Z", "GetBindService_Landroid_content_Intent_Landroid_content_ServiceConnection_IHandler:AltBeaconOrg.BoundBeacon.IInternalBeaconConsumerInvoker, AndroidAltBeaconLibrary")]
		bool BindService(Android.Content.Intent p0, Android.Content.IServiceConnection p1, int p2);

		[Register("onBeaconServiceConnect", "()V", "GetOnBeaconServiceConnectHandler:AltBeaconOrg.BoundBeacon.IInternalBeaconConsumerInvoker, AndroidAltBeaconLibrary")]
		void OnBeaconServiceConnect();

		/// <summary>
		/// The JNI signature takes one ServiceConnection and returns void.
		/// </summary>
		[Register("unbindService", "(Landroid/content/ServiceConnection;)V", "GetUnbindService_Landroid_content_ServiceConnection_Handler:AltBeaconOrg.BoundBeacon.IInternalBeaconConsumerInvoker, AndroidAltBeaconLibrary")]
		void UnbindService(Android.Content.IServiceConnection p0);
	}
}
