using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Extensions;
using Android.Gms.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidBase;
using AndroidX.AppCompat.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;

namespace GartaRo
{
	[Activity(Theme = "@style/MyThemeLoading", MainLauncher = true, ScreenOrientation = ScreenOrientation.User, LaunchMode = LaunchMode.SingleTop, Icon = "@drawable/icoapp_sos", Exported = true, ShowWhenLocked = true, TurnScreenOn = true)]
	[IntentFilter(new[] { "android.intent.action.MAIN" }, Categories = new[] { "android.intent.category.LAUNCHER" }, Priority = 9999)]
	public class LoadingActivity : Activity, IOnCompleteListener, IOnSuccessListener, ViewTreeObserver.IOnPreDrawListener
	{
		private DateTime StartUp = DateTime.Now;
		public static PlayServiceType PlayServiceStatus;
		public static int ResultCode = -1;
		Android.Views.View ContentApp;

		bool _appReady = false;
		string _title;
		string _body;
		Intent _connectIntent;

		public void OnSuccess(Java.Lang.Object result)
		{
			string token = string.Empty;
			TryCatchMethod.ActionTryCatch(() =>
			{
				var methods = result.Class.GetMethod("getToken");
				if (methods != null)
				{
					var tokenObj = methods.Invoke(result);
					if (tokenObj != null)
						token = tokenObj.ToString();
				}
			});
			System.Console.WriteLine("OnSuccess token=" + token);
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (!string.IsNullOrEmpty(token))
				{
					MainController.Instance.AddToken(token.ToString());
				}
			});
		}

		private async void AddListener()
		{
			try
			{
				var id = await FirebaseInstanceId.Instance.GetInstanceId().AsAsync<IInstanceIdResult>();
				if (!string.IsNullOrEmpty(id.Token))
				{
					MainController.Instance.AddToken(id.Token.ToString());
				}
			}
			catch (Exception ex)
			{
				var exMes = ex.Message;
				string mes = $"Add Listener error={exMes}";
				EventManager.AddLog?.Invoke(mes, LogsState.Error);
			}
		}

		public void OnComplete(Task task)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (!task.IsSuccessful)
				{
					var ex = task.Exception.Message;
					string mes = $"OnComplete error={ex}";
					EventManager.AddLog?.Invoke(mes, LogsState.Warning);
				}
			});
		}

		private void InitOldApi()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				View view = LayoutInflater.From(this)?.Inflate(Resource.Layout.activity_load_old, null);
				AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyThemeLoading);
				builder.SetView(view);
				builder.Create();
			});
		}

		public static void CheckPlayServicesState(Activity activity)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (PlayServiceStatus != PlayServiceType.Success)
				{
					bool warningFlag = false;
					ResultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(activity);
					if (ResultCode != ConnectionResult.Success)
					{
						switch (ResultCode)
						{
							case ConnectionResult.ServiceVersionUpdateRequired:
								warningFlag = true;
								break;
							case ConnectionResult.ServiceUpdating:
								warningFlag = true;
								break;
							case ConnectionResult.ServiceDisabled:
								warningFlag = false;
								break;
						}

						PlayServiceStatus = warningFlag ? PlayServiceType.Warning : PlayServiceType.None;
						return;
					}

					PlayServiceStatus = PlayServiceType.Success;
				}
			});
		}

		public PlayServiceType CheckPlayServices(Activity activity)
		{
			PlayServiceType resultVal = PlayServiceType.None;
			TryCatchMethod.ActionTryCatch(() =>
			{
				GoogleApiAvailability googleApiAvailability = GoogleApiAvailability.Instance;
				ResultCode = googleApiAvailability.IsGooglePlayServicesAvailable(activity);
				var installerPackageName = PackageManager.GetInstallerPackageName(ApplicationContext.PackageName);
				bool isPlayStore = false;
				if (!string.IsNullOrEmpty(installerPackageName) && installerPackageName.Equals("com.android.vending", StringComparison.OrdinalIgnoreCase))
				{
					isPlayStore = true;
				}

				if (ResultCode != ConnectionResult.Success)
				{
					bool warningFlag = false;
					bool playServiceSet = false;
					switch (ResultCode)
					{
						case ConnectionResult.ServiceVersionUpdateRequired:
							warningFlag = true;
							playServiceSet = true;
							break;
						case ConnectionResult.ServiceUpdating:
							warningFlag = true;
							playServiceSet = true;
							break;
						case ConnectionResult.ServiceDisabled:
							warningFlag = true;
							break;
					}

					if (googleApiAvailability.IsUserResolvableError(ResultCode) && warningFlag && isPlayStore)
					{
						Dialog dialog = googleApiAvailability.GetErrorDialog(activity, ResultCode, 9000);
						// Cancel is followed by dismiss and a key can fire several times, so the
						// flag lets OpenNext run only once for this dialog.
						bool nextOpened = false;
						Action openNextOnce = () => { if (!nextOpened) { nextOpened = true; OpenNext(); } };
						dialog.DismissEvent += (sender, e) =>
						{
							openNextOnce();
						};

						dialog.KeyPress += (sender, e) =>
						{
							openNextOnce();
						};

						dialog.CancelEvent += (sender, e) =>
						{
							openNextOnce();
						};
						dialog.Show();
					}
					else
					{
						OpenNext();
					}

					resultVal = playServiceSet ? PlayServiceType.Warning : PlayServiceType.None;
					return;
				}

				resultVal = PlayServiceType.Success;
			});

			return resultVal;
		}

		private bool CheckPermission(string permission)
		{
			bool resultVal = true;
			TryCatchMethod.ActionTryCatch(() =>
			{
				var resultValPermision = ContextCompat.CheckSelfPermission(this, permission);
				resultVal = resultValPermision == Permission.Granted;
			});

			return resultVal;
		}

		private void requestPermission(string permission)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (ActivityCompat.ShouldShowRequestPermissionRationale(this, permission))
				{
					Toast.MakeText(this, "Write External Storage permission allows us to do store images. Please allow this permission in App Settings.", ToastLength.Long).Show();
					return;
				}

				ActivityCompat.RequestPermissions(this,
			  new string[] { Android.Manifest.Permission.WriteExternalStorage },
			  1);
			});
		}

		private void StopService()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance.ServiceConnect.StopServiceTRBO(null);
				MainController.Instance.ServiceConnect.KillServiceTRBO();
				MainController.Instance.ServiceConnect.KillProcessTRBO();
			});
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (requestCode == 2000)
				{
					GetAllPermission();
				}
				else
				{
					OpenNext(true);
				}
			});
		}

		private void LocationPermission(bool bg)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (!NavigationUi.Instance.LocationPermissionBeacons)
				{
					NavigationUi.Instance.GetLocationPermission(bg);
				}
				else
				{
					GetAllPermission();
				}
			});
		}

		private bool GetPermission()
		{
			bool res = true;
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (!NavigationUi.Instance.LocationPermissionBg)
				{
					Action<bool> action = new Action<bool>((value) =>
					{
						LocationPermission(value);
					});

					var mesPermition = Localize.CurrentLanguage.LocationPermition;
					if ((int)MainController.Instance.TargetVersion >= (int)Android.OS.BuildVersionCodes.R)
					{
						mesPermition += $"\n\n{Localize.CurrentLanguage.LocationPermitionPath}";
						MainController.Instance.ShowDialogOkNo(mesPermition, new Action(() =>
						{
							NavigationUi.Instance.ShowApplicationDetailsSettings();
						}), Localize.CurrentLanguage.Location, Localize.CurrentLanguage.Settings.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(), new Action(() =>
						{
							action.Invoke(false);
						}));
					}
					else
					{
						MainController.Instance.ShowDialogOkNo(mesPermition, new Action(() =>
						{
							action.Invoke(true);
						}), Localize.CurrentLanguage.Location, Localize.CurrentLanguage.Ok.ToUpper(), Localize.CurrentLanguage.Cancel.ToUpper(), new Action(() =>
						{
							action.Invoke(false);
						}));
					}


					res = false;
				}
				else
					res = NavigationUi.Instance.GetALLPermission();
			});
			return res;
		}

		public void GetAllPermission()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (NavigationUi.Instance.GetALLPermission())
				{
					OpenNext(true);
				}
			});
		}

		protected override void OnStop()
		{
			base.OnStop();
			TryCatchMethod.ActionTryCatch(() =>
			{
				if ((Intent.Flags & ActivityFlags.BroughtToFront) != 0)
				{
					Finish();
				}
				else if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
				{
					FinishAffinity();
				}
				else
				{
					Finish();
				}
			});
		}

		protected override void OnPause()
		{
			base.OnPause();
		}

		protected override void OnResume()
		{
			base.OnResume();
			SetStatusBarColor();
		}

		private void SetStatusBarColor()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				int statusColorOrg = ContextCompat.GetColor(this, Resource.Color.toolBarBack);
				Android.Graphics.Color colorStatus = new Android.Graphics.Color(statusColorOrg);
				TryCatchMethod.ActionTryCatch(() =>
				{
					if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
					{
						Window.SetStatusBarColor(colorStatus);
					}
				});

				SetNavigationBarColor(colorStatus);
			});
		}

		public void SetNavigationBarColor(Android.Graphics.Color color)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
				{
					Window.SetNavigationBarColor(color);
				}
			});
		}

		public static void GetHarwareInfo(Context context)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				AppData.HasCamera = CameraDetect.CheckCameraHardware(context);
				var displys = ((Android.Hardware.Display.DisplayManager)context.GetSystemService(Context.DisplayService))?.GetDisplays();
				if (displys != null && displys.Length > 0)
				{
					var display1 = displys[0];
					Point point = new Point();
					display1.GetSize(point);
				}
			});
		}

		public static bool IsTablet(Android.Content.Context context)
		{
			bool res = false;
			TryCatchMethod.ActionTryCatch(() =>
			{
				res = (context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) >= Android.Content.Res.ScreenLayout.SizeLarge;
			});

			return res;
		}
		public void LightSensor()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				var sensorManager = Android.App.Application.Context.GetSystemService(Context.SensorService) as Android.Hardware.SensorManager;
				var lightSensor = sensorManager.GetDefaultSensor(Android.Hardware.SensorType.Light);
			});
		}
		public static void HasProximity()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (Android.App.Application.Context.PackageManager.HasSystemFeature(Android.Content.PM.PackageManager.FeatureSensorProximity))
				{
					var sensorManager = Android.App.Application.Context.GetSystemService(Context.SensorService) as Android.Hardware.SensorManager;
					sensorManager.GetDefaultSensor(Android.Hardware.SensorType.Light);
					sensorManager.GetDefaultSensor(Android.Hardware.SensorType.Proximity);
					sensorManager.GetDefaultSensor(Android.Hardware.SensorType.Accelerometer);
				}
			});
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				AndroidFileManager.APP_TAG = "TRBOSOS";
				AndroidFileManager.FileProviderString = "com.trbonet.trbosos.fileProvider";
				if (BaseContextApp.AppContext is null)
				{
					BaseContextApp.AppContext = ApplicationContext;
				}
				if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
				{
					InitOldApi();
				}
			});

			base.OnCreate(savedInstanceState);

			if (Build.VERSION.SdkInt >= BuildVersionCodes.S && !AppReady)
			{
				ContentApp = FindViewById(Android.Resource.Id.Content);
				ContentApp.ViewTreeObserver.AddOnPreDrawListener(this);
			}
			else
			{
				StartApp();
			}

			TryCatchMethod.ActionTryCatch(() =>
			{
				FireBaseNotification.CreateNotificationChannels(ApplicationContext);
			});
		}

		private bool GetToken()
		{
			bool val = false;
			return val;
		}

		private void InitApp()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				FirebaseApp.InitializeApp(this);
			});
		}

		private void StartApp()
		{
			System.Console.WriteLine("StartApp");
			GetHarwareInfo(ApplicationContext);
			bool restart = false;
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (Intent?.Extras != null)
				{
					_title = Intent.Extras.GetString("ExtraPushTitle");
					_body = Intent.Extras.GetString("ExtraPushBody");
					TryCatchMethod.ActionTryCatch(() =>
					{
						restart = Intent.Extras.GetBoolean("RestartApp");
					});
				}
				Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
				Window.ClearFlags(WindowManagerFlags.Fullscreen);
				Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
			});
			SetStatusBarColor();
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (!restart && (Intent.Flags & ActivityFlags.BroughtToFront) != 0)
				{
					MainController.Instance?.Init(false);
					Finish();
				}
				else
				{
					InitApp();
					if (string.IsNullOrEmpty(DataValues.Instance.TokenValue))
					{
						if (!GetToken())
						{
							TryCatchMethod.ActionTryCatch(() =>
							{
								var token = FirebaseInstanceId.Instance?.Token;
								if (!string.IsNullOrEmpty(token))
								{
									MainController.Instance.AddedDeviceToken = true;
									DataValues.Instance.TokenValue = token;
								}
								else
								{
									FirebaseInstanceId.Instance.DeleteInstanceId();
								}
							});
						}
					}

					AddListener();
					TryCatchMethod.ActionTryCatch(() =>
					{
						InitApp();
						if (!GetToken())
						{
							var task = FirebaseInstanceId.Instance.GetInstanceId();
							if (task != null)
							{
								System.Console.WriteLine($"Add listener");
								task.AddOnSuccessListener(this);
								task.AddOnCompleteListener(this);
							}
						}
					});

					TryCatchMethod.ActionTryCatch(() =>
					{
						PlayServiceStatus = CheckPlayServices(this);
					});

					if (PlayServiceStatus == PlayServiceType.Success)
					{
						OpenNext(false, restart);
					}
				}
			});
		}

		public void StartService()
		{
			try
			{
				MainThread.Work(() =>
				{
					if (MainController.Instance.ServiceConnect.IsServiceRunning(ApplicationContext))
					{
						ServiceConnected();
					}
					else
					{
						MainThread.Work(() =>
						{
							MainController.Instance.ServiceConnect.RegisterService(ApplicationContext);
						});
						MainController.Instance.ServiceConnect.ServiceConnected -= ServiceCreated;
						MainController.Instance.ServiceConnect.ServiceConnected += ServiceCreated;
					}
				});

				MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.StartTRBOServiceRecive);
			}
			catch (Exception ex)
			{
				var exMes = ex.StackTrace;
				EventManager.AddLog?.Invoke(exMes, LogsState.Error);
			}
		}

		protected void ServiceCreated()
		{
			MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.StartService);
			ServiceConnected();
			MainController.Instance.ServiceConnect.ServiceConnected -= ServiceCreated;
		}

		protected void ServiceConnected()
		{
			try
			{
				MainThread.Work(() =>
				{
					StartActivity(_connectIntent);
					OverridePendingTransition(Resource.Animation.zoom_back_in, Resource.Animation.zoom_back_out);
				});
			}
			catch { }
		}

		protected void ConnectionServer()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance.ServiceConnect.ServiceConnected = null;
				MainController.Instance.ServiceConnect.StartServiceParam(ServiceConnectionParamType.StartServer);
				MainController.Instance.ConnectToServer(RedundancyConnection.IpAdressValue);
				OpenMain();
			});
		}

		private void OpenMain()
		{
			TryCatchMethod.ActionTryCatch(() =>
			{
				Intent intent = new Intent();
				intent = new Intent(ApplicationContext, typeof(MainActivity));
				intent.SetFlags(ActivityFlags.NewDocument);
				if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
				{
					intent.PutExtra("ExtraPushTitle", _title);
					intent.PutExtra("ExtraPushBody", _body);
				}

				_title = string.Empty;
				_body = string.Empty;
				StartActivity(intent);
				OverridePendingTransition(Resource.Animation.zoom_back_in, Resource.Animation.zoom_back_out);
				Finish();
			});
		}

		protected void OpenNext(bool permissionChech = false, bool restart = false)
		{
			_connectIntent = new Intent();
			TryCatchMethod.ActionTryCatch(() =>
			{
				MainController.Instance?.UpdateAppController.ChechVersion(ApplicationContext.PackageName);
			});
			TryCatchMethod.ActionTryCatch(() =>
			{
				if (TRBOSOSService.Instance is null || NavigationUi.Instance.CurrentActivity is null || NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoadingActivity)))
				{
					TryCatchMethod.ActionTryCatch(() =>
					{
						if (TRBOSOSService.Instance is null)
						{
							NavigationUi.Instance?.AppActivityMain?.Finish();
						}
					});

					NavigationUi.Instance.CurrentActivity = this;
					NavigationUi.Instance.CurrentContext = this;

					if (!restart && !permissionChech && !GetPermission())
					{
						return;
					}

					if (RedundancyConnection.GetEnabledServers <= 0)
					{
						MessageParser.Instance.ReadAllServers();
					}

					if (DataValues.Instance.AutoConnect)
					{
						_connectIntent = new Intent(ApplicationContext, typeof(MainActivity));
						NavigationUi.Instance.CurrentActivity = this;
						NavigationUi.Instance.CurrentContext = this;
						NotificationController.Instance.InternetProblemShow(false);
						MainController.Instance.Init(true);
						NotificationController.Instance.ClearAll();
						SetStatusBarColor();
						MessageParser.Instance.Read();
						DataValues.Instance.AutoConnect = true;
						DataValues.Instance.AutoStart = AppData.LoginActive = false;
						StartService();
						return;
					}

					if (!string.IsNullOrEmpty(RedundancyConnection.SipValue))
					{
						_connectIntent.SetClass(ApplicationContext, typeof(LoginActivity));
					}
					else
					{
						_connectIntent.SetClass(ApplicationContext, typeof(RegisterStart));
					}

					_connectIntent.SetFlags(ActivityFlags.NewDocument);
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(LoginActivity)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(LoginActivity));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(MainActivity)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(MainActivity));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(RegisterStart)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(RegisterStart));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(RegisterManual)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(RegisterManual));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(RegisterPhoneMail)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(RegisterPhoneMail));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(RegisterActivate)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(RegisterActivate));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(ActivityQR)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(ActivityQR));
				}
				else if (NavigationUi.Instance.CurrentActivity.GetType().Equals(typeof(IpServersActivity)))
				{
					_connectIntent.SetClass(ApplicationContext, typeof(IpServersActivity));
				}
				else
				{
					_connectIntent.SetClass(ApplicationContext, typeof(RegisterManual));
				}

				SetStatusBarColor();
				if (!string.IsNullOrEmpty(_title) && !string.IsNullOrEmpty(_body))
				{
					_connectIntent.PutExtra("ExtraPushTitle", _title);
					_connectIntent.PutExtra("ExtraPushBody", _body);
				}

				_title = string.Empty;
				_body = string.Empty;
				StartService();
			});
		}

		private bool AppReady
		{
			get
			{
				if (_appReady)
				{
					return true;
				}

				var diff = DateTime.Now - StartUp;
				_appReady = diff.TotalMilliseconds > 1200;
				return _appReady;
			}
		}

		public bool OnPreDraw()
		{
			if (AppReady)
			{
				ContentApp.ViewTreeObserver.RemoveOnPreDrawListener(this);
				MainThread.Work(StartApp);

				return true;
			}
			else
				return false;
		}
	}
}
