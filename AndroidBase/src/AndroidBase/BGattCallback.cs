/*
 * Receives Android GATT callbacks for one BLE accessory connection and turns them into app events.
 * On connect it starts service discovery, and OnServicesDiscovered drops accessories that offer no
 * recognised service. For recognised ones it records DeviceName from the service UUIDs found and
 * asks BluetoothLeService to write setup values and enable notifications on that accessory's
 * button characteristics. OnCharacteristicChanged routes each notification by characteristic UUID
 * to a per-accessory handler that sets GattButton, maps it to a ButtonType and raises
 * EventManager.BleButtonClick, while battery values go to OnReceiveDataBattery instead. Some
 * handlers keep CurrentButton between notifications, the string handlers drop a repeated message
 * within two seconds, and read, write and descriptor completions each call
 * ProcessQueueExecutor.update().
 */
using System;
using System.Collections.Generic;
using Android.Bluetooth;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Java.Lang;

namespace AndroidBase
{
    /// <summary>
    /// Button state lives in instance fields between notifications, so one instance serves one
    /// connection at a time; notifications from two accessories sharing an instance would mix
    /// CurrentButton and the debounce fields.
    /// </summary>
    public class BGattCallback : BluetoothGattCallback
    {
        /// <summary>
        /// BluetoothLeService that issues the GATT writes, subscriptions, battery reads and
        /// disconnects for this callback; it is set once in the constructor.
        /// </summary>
        private BluetoothLeService _service;
        /// <summary>
        /// Set to NoDevice on construction and again at the start of each service discovery. Each
        /// recognised service then overwrites it in the order gatt.Services lists them, so with two
        /// recognised services the later one wins. The battery service and a MotoGATT_UUID service
        /// never change it.
        /// </summary>
        public BLEDeviceName DeviceName;

        /// <summary>
        /// Button held according to the previous notification, used by VAlrtClick, AinaClick and
        /// ComuSystemsClick(int). A repeated press value yields no event. A value of 0 is turned
        /// into the release of this button, and the field is then reset to no_action.
        /// </summary>
        private ButtonGattType CurrentButton;
        /// <summary>
        /// Result of the current notification. It is cleared to no_action at the start of
        /// OnCharacteristicChanged and then set by one of the click handlers. It is reported
        /// through BleButtonClick only when a handler set it to something other than no_action.
        /// </summary>
        private ButtonGattType GattButton;
        /// <summary>
        /// ButtonType derived from GattButton by the switch in OnCharacteristicChanged; GattButton
        /// states without a case there leave it no_action.
        /// </summary>
        private ButtonType ActionButton;

        /// <summary>
        /// Time of the last accepted Inrico text message; InricoClick(string) compares against it
        /// to drop the same text arriving again within 2000 ms.
        /// </summary>
        private DateTime _lastTime;
        /// <summary>
        /// Text of the last accepted Inrico message. It starts empty, and the default _lastTime
        /// lies far in the past, so the first message is accepted whatever it contains.
        /// </summary>
        private string _lastKey = string.Empty;

        /// <summary>
        /// Same debounce pair as _lastTime and _lastKey, kept separately for
        /// ComuSystemsClick(string), so the Inrico and ComuSystems text protocols never suppress
        /// each other's messages.
        /// </summary>
        private DateTime _lastTimeCS;
        private string _lastKeyCS = string.Empty;

        /// <summary>
        /// Starts with no identified accessory; nothing is subscribed until a connection reaches
        /// OnServicesDiscovered.
        /// </summary>
        public BGattCallback(BluetoothLeService s)
        {
            _service = s;
            DeviceName = BLEDeviceName.NoDevice;
        }

        /// <summary>
        /// Service UUID that OnServicesDiscovered steps over: a matching service sets no DeviceName
        /// and gets no subscription. HasService does not list it, so this service alone does not
        /// keep a connection open.
        /// </summary>
        public static Java.Util.UUID MotoGATT_UUID =
            Java.Util.UUID.FromString("00001813-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// One-byte value that EnableNotificationInrico writes to each characteristic of an Inrico
        /// service before subscribing. The VALRT and Minew setups write
        /// Constants.ENABLE_KEY_DETECTION_VALUE_LongPress instead.
        /// </summary>
        public static byte[] ENABLE_KEY_DETECTION_VALUE_LongPress =
                new byte[] { 0x01 };

        /// <summary>
        /// Reacts only to Connected and Disconnected. The status argument is not checked, and
        /// intermediate states such as connecting fall through the switch untouched.
        /// </summary>
        override public void OnConnectionStateChange(BluetoothGatt gatt,
                                                         [GeneratedEnum] GattStatus status, [GeneratedEnum] ProfileState newState)
        {
            // Read outside the lambda and captured by it so the Disconnected event can report
            // which device dropped.
            var deviceAddress = gatt.Device.Address;
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (newState)
                {
                    case ProfileState.Connected:
                        // Discovery completes asynchronously in OnServicesDiscovered. Accessory
                        // identification and every subscription happen there, so no button
                        // notification can arrive before discovery has run.
                        gatt.DiscoverServices();
                        break;

                    case ProfileState.Disconnected:
                        // The service tears down its side first; only then do listeners receive
                        // ServiceEvent.Disconnected with the device address.
                        _service.Disconnect();
                        EventManager.OnReceiveServiceEvent?.Invoke(deviceAddress, (int)(ServiceEvent.Disconnected));
                        break;
                }
            });
        }

        /// <summary>
        /// The HasService check runs before the status check. An accessory with no recognised
        /// service is dropped through _service with an Error event even when discovery itself
        /// failed. A recognised accessory with a failed status is closed directly on the gatt
        /// object, and no event is raised.
        /// </summary>
        public override void OnServicesDiscovered(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var deviceAddress = gatt.Device.Address;
                var hasService = HasService(gatt.Services);
                // Reset before the loop so a rediscovery on the same instance does not keep the
                // name found in a previous pass.
                DeviceName = BLEDeviceName.NoDevice;
                // An accessory exposing none of the services listed in HasService is disconnected
                // here.
                if (!hasService)
                {
                    _service.Disconnect();
                    EventManager.OnReceiveServiceEvent?.Invoke(deviceAddress, (int)(ServiceEvent.Error));
                }
                else if (status == GattStatus.Success)
                {
                    // Listeners hear OnServicesDiscovered before any of the setup requests for the
                    // services below are issued.
                    EventManager.OnReceiveServiceEvent?.Invoke(deviceAddress, (int)(ServiceEvent.OnServicesDiscovered));
                    foreach (var service in gatt.Services)
                    {
                        // Entries that are null or carry no UUID are passed over without effect.
                        if (service != null && service.Uuid != null)
                        {
                            // Java UUID strings are compared against each constant with
                            // InvariantCultureIgnoreCase, so the hex case of the constants does
                            // not matter.
                            var pomstr = service.Uuid.ToString();

                            // Every branch below sits inside this test, so a service matching
                            // MotoGATT_UUID is left alone entirely.
                            if (!pomstr.Equals(MotoGATT_UUID.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {

                            #region service VALRT

                            // VALRT setup issues its requests in order. First comes the app
                            // verification write. Next come the detection config write and the
                            // VALRT_CHAR_DETECTION subscription. Last is the StealthMode write
                            // with LedDisable.
                            if (pomstr.Equals(Constants.VALRT_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                DeviceName = BLEDeviceName.ValoremMini;
                                VerificationApp(gatt);
                                EnableNotificationValrt(gatt, service);
                                DisableNotificationSoundLed(gatt, service);
                            }
                            #endregion

                            #region service AINA
                            else if (pomstr.Equals(Constants.AINA_SERV.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // AINA needs only the subscription to AINA_PTT_BUTTONS; AinaClick
                                // decodes the values it sends.
                                DeviceName = BLEDeviceName.AinaBle;
                                    EnableNotificationAina(gatt, service);
                            }
                            #endregion

                            #region service PTTZ
                            else if (pomstr.Equals(Constants.PTTZ_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // PTTZ subscribes PTTZ_BUTTONS, whose values PTTZClick decodes.
                                DeviceName = BLEDeviceName.pttz;
                                EnableNotificationPTTZ(gatt, service);
                            }
                            #endregion

                            #region service ComuSystems
                            else if (pomstr.Equals(Constants.PTT868Service.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                    // Both PTT868 service variants identify as VoiceBox1 and run
                                    // the same setup, which subscribes PTT868Charact1.
                                    DeviceName = BLEDeviceName.VoiceBox1;
                                EnableNotificationComuSystems(gatt, service);
                            }

                            else if (pomstr.Equals(Constants.PTT868Service2.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                    DeviceName = BLEDeviceName.VoiceBox1;
                                EnableNotificationComuSystems(gatt, service);
                            }
                            #endregion


                            else if (pomstr.Equals(Constants.SERVICE_BATTERY.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // The battery service only triggers a read and leaves DeviceName
                                // unchanged; the value comes back later in OnCharacteristicRead.
                                _service.ReadBattery();
                            }


                            #region service OCW
                            else if (pomstr.Equals(Constants.OCW_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // OCW subscribes OCW_BUTTONS through its own descriptor UUID;
                                // OCWClick decodes the values.
                                DeviceName = BLEDeviceName.ValoremMini_OCW;
                                EnableNotificationOCW(gatt, service);
                            }
                            #endregion


                            else if (pomstr.Equals(Constants.MSI_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // MSI subscribes four button characteristics, and each one is
                                // decoded by its own MSI click handler.
                                DeviceName = BLEDeviceName.PttConnect;
                                EnableNotificationMSI(gatt, service);
                            }
                            #region inrico

                            else if (pomstr.Equals(Constants.InriciService.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Four service UUIDs, one of them given as a literal, all identify
                                // as INRICO_BP01 and run the same per-characteristic setup.
                                DeviceName = BLEDeviceName.INRICO_BP01;
                                EnableNotificationInrico(gatt, service);
                            }
                            else if (pomstr.Equals(Constants.InricoBP01.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                    DeviceName = BLEDeviceName.INRICO_BP01;
                                EnableNotificationInrico(gatt, service);
                            }

                            else if (pomstr.Equals(Constants.InricoServiceBP01.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                    DeviceName = BLEDeviceName.INRICO_BP01;
                                EnableNotificationInrico(gatt, service);
                            }
                            else if (pomstr.Equals("00007777-0000-1000-8000-00805f9b34fb", StringComparison.InvariantCultureIgnoreCase))
                            {
                                DeviceName = BLEDeviceName.INRICO_BP01;
                                EnableNotificationInrico(gatt, service);
                            }
                            #endregion


                            #region minew
                            else if (pomstr.Equals(Constants.UUID_Minew_Service.ToString(), StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Minew writes a detection value and subscribes through
                                // UUID_Descr1.
                                DeviceName = BLEDeviceName.Minew_T7_PTT;
                                EnableNotificationMinew(gatt, service);
                            }
                            #endregion


                            else if (pomstr.Equals("00010203-0405-0607-0809-0a0b0c0d1912", StringComparison.InvariantCultureIgnoreCase))
                            {
                            }

                            else if (pomstr.Equals("00001800-0000-1000-8000-00805f9b34fb", StringComparison.InvariantCultureIgnoreCase))
                            {
                            }

                        }

                    }

                    }
                }
                else
                {
                    // Discovery reported a failure for an accessory that does have a recognised
                    // service. The connection is closed through the BluetoothGatt object itself,
                    // bypassing _service and raising no event.
                    gatt.Disconnect();
                    gatt.Close();
                }
            });
        }

        /// <summary>
        /// Returns true at the first service whose UUID is one of the eleven listed, and an empty
        /// list gives false. Each UUID checked is printed to the console until a match is found.
        /// Constants.InricoBP01 and the battery service are not in this list, so an accessory
        /// offering only those is disconnected as unsupported by OnServicesDiscovered.
        /// </summary>
        public static bool HasService(IList<BluetoothGattService> services)
        {
            foreach (var service in services)
            {
                var pomstr = service.Uuid.ToString();
                Console.WriteLine("service=" + pomstr);
                if (pomstr.Equals(Constants.VALRT_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.AINA_SERV.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.PTTZ_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.PTT868Service.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.PTT868Service2.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.OCW_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.MSI_SERVICE.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.InriciService.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals("00007777-0000-1000-8000-00805f9b34fb", StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.InricoServiceBP01.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
                else if (pomstr.Equals(Constants.UUID_Minew_Service.ToString(), StringComparison.InvariantCultureIgnoreCase)) return true;
            }

            return false;
        }


        /// <summary>
        /// Looks the characteristic up by UUID on the given service and asks _service to enable
        /// notifications through the given descriptor UUID. No detection value is written first,
        /// unlike the VALRT, Minew and Inrico setups.
        /// </summary>
        private void EnableNotification(BluetoothGatt gatt, BluetoothGattService fatService,
                                        Java.Util.UUID charactUUID, Java.Util.UUID descriptor)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var pttButtons = fatService.GetCharacteristic(charactUUID);
                _service.SetCharacteristicNotification(gatt, pttButtons, descriptor, true);
            });
        }

        /// <summary>
        /// Every notification passes through three steps: decode by characteristic UUID, map
        /// GattButton to a ButtonType, and raise BleButtonClick. GattButton is cleared first, so an
        /// unrecognised characteristic or value produces no click event.
        /// </summary>
        override public void OnCharacteristicChanged(BluetoothGatt gatt,
                                                         BluetoothGattCharacteristic characteristic)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The first byte is read as unsigned 8-bit for every characteristic, including the
                // text ones. For text it is the first character's code, so "+PTT=P" gives 43.
                var keyValue = (int)characteristic.GetIntValue(GattFormat.Uint8, 0);

                var s = "characteristic.Uuid=" + characteristic.Uuid?.ToString() + "    val=" + keyValue.ToString();
                // Every notification is logged at LogsState.Error level, whatever its content.
                EventManager.AddLog?.Invoke("OnCharacteristicChanged:" + s, LogsState.Error);

                GattButton = ButtonGattType.no_action;
                var pom = characteristic.Uuid.ToString();
                // The first UUID match picks exactly one handler. Handlers only set GattButton,
                // and some also set CurrentButton; the event itself is raised after the chain.
                if (pom.Equals(Constants.PTTZ_BUTTONS.ToString(), StringComparison.InvariantCultureIgnoreCase)) PTTZClick(keyValue);
                else if (pom.Equals(Constants.MSI_CHARACTERISTICS_FRONT_LEFT_BUTTON_STATE.ToString(), StringComparison.InvariantCultureIgnoreCase)) MSILeftClick(keyValue);
                else if (pom.Equals(Constants.MSI_CHARACTERISTICS_FRONT_RIGHT_BUTTON_STATE.ToString(), StringComparison.InvariantCultureIgnoreCase)) MSIRightClick(keyValue);
                else if (pom.Equals(Constants.MSI_CHARACTERISTICS_ORANGE_BUTTON_STATE.ToString(), StringComparison.InvariantCultureIgnoreCase)) MSIOrangeClick(keyValue);
                else if (pom.Equals(Constants.InriciCharact.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Inrico's text characteristic carries whole messages such as "+PTT=P", so it
                    // is decoded as a string rather than by its first byte.
                    var pom1 = characteristic.GetStringValue(0);
                    InricoClick(pom1);
                }
                else if (pom.Equals(Constants.InricoButtonBp01.ToString(), StringComparison.InvariantCultureIgnoreCase)) InricoClick(keyValue);
                else if (pom.Equals(Constants.MSI_CHARACTERISTICS_PTT_STATE.ToString(), StringComparison.InvariantCultureIgnoreCase)) MSIPTTClick(keyValue);

                else  if (pom.Equals(Constants.PTT868Charact1.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // On this characteristic the text is read only for the log; the click is still
                    // decoded from the first byte by the int handler.
                    var keyValueCSstr = string.Empty;
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        keyValueCSstr = characteristic.GetStringValue(0);
                        EventManager.AddLog?.Invoke("OnCharacteristicChanged valueStr:" + keyValueCSstr, LogsState.Error);
                    });

                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        ComuSystemsClick(keyValue);
                    });
                }

                    else  if (pom.Equals(Constants.PTT868Charact2.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        var keyValueCS2str = string.Empty;

                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            keyValueCS2str = characteristic.GetStringValue(0);
                        });

                   
                        TryCatchMethod.ActionTryCatch(() =>
                        {
                            // Non-empty text goes to the string protocol with its 2000 ms
                            // debounce. Empty text falls back to the first-byte value and the
                            // held-button logic.
                            if (!string.IsNullOrEmpty(keyValueCS2str)) ComuSystemsClick(keyValueCS2str);
                            else ComuSystemsClick(keyValue);
                        });
                }

                else if (pom.Equals(Constants.AINA_PTT_BUTTONS.ToString(), StringComparison.InvariantCultureIgnoreCase)) AinaClick(keyValue);
                else if (pom.Equals(Constants.VALRT_CHAR_DETECTION.ToString(), StringComparison.InvariantCultureIgnoreCase)) VAlrtClick(keyValue);
                else if (pom.Equals(Constants.OCW_BUTTONS.ToString(), StringComparison.InvariantCultureIgnoreCase)) OCWClick(keyValue);
                else if (pom.Equals(Constants.CHAR_BATTERY_LEVEL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // Battery notifications raise OnReceiveDataBattery with the byte value and the
                    // device address. They return before button mapping, so they never produce a
                    // click event.
                    EventManager.OnReceiveDataBattery?.Invoke(keyValue, gatt.Device.Address);
                    return;
                }

                // Reset because the field persists from the previous notification.
                ActionButton = ButtonType.no_action;

                if (GattButton != ButtonGattType.no_action)
                {
                    // Orange and OCW states act on release and give no action on press: OrangeUp
                    // becomes SOS, OCW_OrangeUp becomes MAN_DOWN and OCW_PTTUp becomes PTT_X.
                    // Front buttons give PTT on press and PTTUp on release. AINA_OrangeDown and
                    // AINA_OrangeUp have no case, so they stay no_action.
                    switch (GattButton)
                    {
                        case ButtonGattType.OrangeDown:
                            ActionButton = ButtonType.no_action;
                            break;
                        case ButtonGattType.OrangeUp:
                            ActionButton = ButtonType.SOS;
                            break;
                        case ButtonGattType.OCW_OrangeDown:
                            ActionButton = ButtonType.no_action;
                            break;
                        case ButtonGattType.OCW_OrangeUp:
                            ActionButton = ButtonType.MAN_DOWN;
                            break;
                        case ButtonGattType.OCW_PTTDowm:
                            ActionButton = ButtonType.no_action;
                            break;
                        case ButtonGattType.OCW_PTTUp:
                            ActionButton = ButtonType.PTT_X;
                            break;
                        case ButtonGattType.FrontRight_Down:
                            ActionButton = ButtonType.PTT;
                            break;
                        case ButtonGattType.FrontRight_Up:
                            ActionButton = ButtonType.PTTUp;
                            break;
                        case ButtonGattType.FrontLeft_Down:
                            ActionButton = ButtonType.PTT;
                            break;
                        case ButtonGattType.FrontLeft_Up:
                            ActionButton = ButtonType.PTTUp;
                            break;
                    }

                    // The raw GattButton is sent along with the action, so listeners also see
                    // presses that map to no_action. For example, MSI right value 1 sends
                    // (OCW_PTTDowm, no_action), and value 0 then sends (OCW_PTTUp, PTT_X).
                    EventManager.BleButtonClick?.Invoke((int)GattButton, (int)ActionButton);
                }

                if (keyValue == 1)
                {
                    Intent i = new Intent("com.android.music.musicservicecommand.togglepause");
                    i.PutExtra("command", "togglepause");
                }
            });
        }

        /// <summary>
        /// Completes reads requested elsewhere, such as the battery read started from
        /// OnServicesDiscovered. Only a successful battery-level read raises OnReceiveDataBattery;
        /// any other successful read is only printed.
        /// </summary>
        public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (status == GattStatus.Success)
                {
                    var term = characteristic.Uuid.ToString();

                    if (term.Equals(Constants.CHAR_BATTERY_LEVEL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The Java Integer returned by GetIntValue is cast to int for the event.
                        Integer batteryIntValue = characteristic.GetIntValue(GattFormat.Uint8, 0);
                        EventManager.OnReceiveDataBattery?.Invoke((int)batteryIntValue, gatt.Device.Address);
                    }
                    else
                    {
                        Console.WriteLine("received characteristic read:" + term);
                    }
                }

                // Called whatever the status, so a failed read still advances
                // ProcessQueueExecutor.
                ProcessQueueExecutor.update();
            });
        }

        public override void OnReliableWriteCompleted(BluetoothGatt gatt, [GeneratedEnum] GattStatus status)
        {
            base.OnReliableWriteCompleted(gatt, status);
        }

        /// <summary>
        /// Write results are not inspected here. The completion only calls
        /// ProcessQueueExecutor.update(), as the descriptor callbacks below also do.
        /// </summary>
        public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, [GeneratedEnum] GattStatus status)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProcessQueueExecutor.update();
            });
        }

        public override void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The base handler runs before the queue update.
                base.OnDescriptorRead(gatt, descriptor, status);
                ProcessQueueExecutor.update();
            });
        }

        /// <summary>
        /// Completes descriptor writes. Like the other completion callbacks it calls
        /// ProcessQueueExecutor.update() regardless of status.
        /// </summary>
        public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, [GeneratedEnum] GattStatus status)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                ProcessQueueExecutor.update();
            });
        }

        public override void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, [GeneratedEnum] GattStatus status)
        {
            base.OnReadRemoteRssi(gatt, rssi, status);
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (status == GattStatus.Success)
                {
                    var rssiStr = rssi.ToString();
                }
            });
        }


        /// <summary>
        /// Looks up CHAR_APP_VERIFICATION under VALRT_SERVICE through _service and writes
        /// NEW_APP_VERIFICATION_VALUE to it. It is the first request in the VALRT setup sequence.
        /// </summary>
        private void VerificationApp(BluetoothGatt gatt)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var char1 = _service.GetGattChar(gatt, Constants.VALRT_SERVICE,
                                                 Constants.CHAR_APP_VERIFICATION);
                _service.AppVerification(gatt, char1, Constants.NEW_APP_VERIFICATION_VALUE);
            });
        }

        /// <summary>
        /// Writes Constants.LedDisable to the StealthMode characteristic through EnableForDetect,
        /// the same write helper used for the detection config.
        /// </summary>
        public void DisableNotificationSoundLed(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var stealthMode = fatService.GetCharacteristic(Constants.StealthMode);
                _service.EnableForDetect(gatt, stealthMode, Constants.LedDisable);
            });
        }

        /// <summary>
        /// The detection config value is written before VALRT_CHAR_DETECTION is subscribed with the
        /// default descriptor, so detection is set up before its notifications are enabled.
        /// </summary>
        public void EnableNotificationValrt(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var detectionConfig =
               fatService.GetCharacteristic(Constants.CHAR_DETECTION_CONFIG);
                _service.EnableForDetect(gatt, detectionConfig,
                                             Constants.ENABLE_KEY_DETECTION_VALUE_LongPress);
                _service.SetCharacteristicNotification(gatt,
                                                           fatService.GetCharacteristic(Constants.VALRT_CHAR_DETECTION),
                                                           Constants.DEFAULT_DESCRIPTOR, true);
            });
        }

        /// <summary>
        /// Only values 3 and 0 are handled; anything else leaves GattButton no_action. Value 3
        /// reports OrangeUp, which maps to SOS, and cancels the alert via _service. The 0 that
        /// follows is swallowed because CurrentButton is OrangeUp. A 0 with no 3 before it reports
        /// FrontLeft_Up, which maps to PTTUp. So 3 then 0 gives one SOS event, and a lone 0 gives
        /// one PTTUp event.
        /// </summary>
        private void VAlrtClick(int keyValue)
        {
            switch (keyValue)
            {
                case 0:
                    if (CurrentButton == ButtonGattType.OrangeUp)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.FrontLeft_Up;
                    }
                    CurrentButton = ButtonGattType.no_action;

                    break;
                case 3:
                    GattButton = ButtonGattType.OrangeUp;
                    CurrentButton = ButtonGattType.OrangeUp;

                    _service.CancelAlert();
                    break;
            }
        }

        private void EnableNotificationAina(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            EnableNotification(gatt, fatService, Constants.AINA_PTT_BUTTONS, Constants.DEFAULT_DESCRIPTOR);
        }

        /// <summary>
        /// Values 1, 2, 4, 8, 16 and 32 each press one button, and 0 releases whichever button
        /// CurrentButton records. Any other value, such as 3, changes nothing. A repeated press
        /// value gives no_action, so only the first of several identical notifications raises an
        /// event. For example, 1, 1, 0 gives FrontLeft_Down (PTT), then nothing, then FrontLeft_Up
        /// (PTTUp).
        /// </summary>
        private void AinaClick(int keyValue)
        {
            switch (keyValue)
            {
                case 0:
                    // The release is derived from the held button, not from the value. If nothing
                    // is held, or the held state is already an Up state, GattButton stays
                    // no_action.
                    switch (CurrentButton)
                    {
                        case ButtonGattType.FrontLeft_Down:
                            GattButton = ButtonGattType.FrontLeft_Up;
                            break;
                        case ButtonGattType.FrontRight_Down:
                            GattButton = ButtonGattType.FrontRight_Up;
                            break;
                        case ButtonGattType.AINA_OrangeDown:
                            GattButton = ButtonGattType.AINA_OrangeUp;
                            break;
                        case ButtonGattType.OrangeDown:
                            GattButton = ButtonGattType.OrangeUp;
                            break;
                        case ButtonGattType.OCW_PTTDowm:
                            GattButton = ButtonGattType.OCW_PTTUp;
                            break;
                        case ButtonGattType.OCW_OrangeDown:
                            GattButton = ButtonGattType.OCW_OrangeUp;
                            break;
                        case ButtonGattType.AINA_OrangeUp:
                        case ButtonGattType.OCW_PTTUp:
                        case ButtonGattType.OCW_OrangeUp:
                            break;
                    }
                    // Cleared after every 0, so a second 0 in a row reports nothing.
                    CurrentButton =  ButtonGattType.no_action;

                    break;

                case 1:
                    if (CurrentButton == ButtonGattType.FrontLeft_Down)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.FrontLeft_Down;
                    }
                    CurrentButton = ButtonGattType.FrontLeft_Down;

                    break;

                // Pressing another value while one is held replaces CurrentButton. After 1 then 2,
                // the next 0 reports only OrangeUp (SOS), and FrontLeft_Up is never sent.
                case 2:
                    if (CurrentButton == ButtonGattType.OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OrangeDown;
                    }
                    CurrentButton = ButtonGattType.OrangeDown;

                    break;

                case 4:
                    if (CurrentButton == ButtonGattType.FrontRight_Down)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.FrontRight_Down;
                    }
                    CurrentButton = ButtonGattType.FrontRight_Down;

                    break;

                case 8:
                    if (CurrentButton == ButtonGattType.OCW_OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OCW_OrangeDown;
                    }
                    CurrentButton = ButtonGattType.OCW_OrangeDown;

                    break;

                case 16:
                    if (CurrentButton == ButtonGattType.OCW_PTTDowm)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OCW_PTTDowm;
                    }
                    CurrentButton = ButtonGattType.OCW_PTTDowm;
                    break;

                case 32:
                    if (CurrentButton == ButtonGattType.AINA_OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.AINA_OrangeDown;
                    }

                    CurrentButton = ButtonGattType.AINA_OrangeDown;
                    break;
            }
        }

        /// <summary>
        /// Subscribes PTTZ_BUTTONS with the default descriptor.
        /// </summary>
        private void EnableNotificationPTTZ(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            EnableNotification(gatt, fatService, Constants.PTTZ_BUTTONS, Constants.DEFAULT_DESCRIPTOR);
        }

        /// <summary>
        /// Maps 0 and 1 directly with no CurrentButton tracking, so every notification with value 1
        /// reports a press again. Other values give no event.
        /// </summary>
        private void PTTZClick(int keyValue)
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.FrontLeft_Up; break;
                    case 1: GattButton = ButtonGattType.FrontLeft_Down; break;
                }
            });
        }

        /// <summary>
        /// Subscribes the four MSI characteristics in list order: PTT state, front left, front
        /// right, orange. OnCharacteristicChanged routes each by UUID to its own handler.
        /// </summary>
        private void EnableNotificationMSI(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var charactList = new List<Java.Util.UUID>();
                charactList.Add(Constants.MSI_CHARACTERISTICS_PTT_STATE);
                charactList.Add(Constants.MSI_CHARACTERISTICS_FRONT_LEFT_BUTTON_STATE);
                charactList.Add(Constants.MSI_CHARACTERISTICS_FRONT_RIGHT_BUTTON_STATE);
                charactList.Add(Constants.MSI_CHARACTERISTICS_ORANGE_BUTTON_STATE);

                foreach (var item in charactList)
                {
                    EnableNotification(gatt, fatService, item, Constants.DEFAULT_DESCRIPTOR);
                }
            });
        }

        /// <summary>
        /// The front left button reports as OCW orange states: release (0) becomes MAN_DOWN, and
        /// press (1) gives no action.
        /// </summary>
        private void MSILeftClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.OCW_OrangeUp; break;
                    case 1: GattButton = ButtonGattType.OCW_OrangeDown; break;
                }
            });
        }

        /// <summary>
        /// The front right button reports as OCW PTT states: release becomes PTT_X, and press gives
        /// no action.
        /// </summary>
        private void MSIRightClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.OCW_PTTUp; break;
                    case 1: GattButton = ButtonGattType.OCW_PTTDowm; break;
                }
            });
        }

        /// <summary>
        /// The orange button's release maps to SOS, and its press to no action.
        /// </summary>
        private void MSIOrangeClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.OrangeUp; break;
                    case 1: GattButton = ButtonGattType.OrangeDown; break;
                }
            });
        }

        /// <summary>
        /// PTT state maps like a front button: 1 gives PTT and 0 gives PTTUp.
        /// </summary>
        private void MSIPTTClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.FrontLeft_Up; break;
                    case 1: GattButton = ButtonGattType.FrontLeft_Down; break;
                }
            });
        }

        /// <summary>
        /// Uses OCW_BUTTONS_DESCRIPTOR instead of the default descriptor.
        /// </summary>
        private void EnableNotificationOCW(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            EnableNotification(gatt, fatService, Constants.OCW_BUTTONS, Constants.OCW_BUTTONS_DESCRIPTOR);
        }

        /// <summary>
        /// Same 0/1 front-left mapping as PTTZClick.
        /// </summary>
        private void OCWClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    switch (keyValue)
                    {
                        case 0: GattButton = ButtonGattType.FrontLeft_Up; break;
                        case 1: GattButton = ButtonGattType.FrontLeft_Down; break;
                    }
                });
            });
        }

        /// <summary>
        /// Prints the characteristic's descriptor UUIDs, writes
        /// Constants.ENABLE_KEY_DETECTION_VALUE_LongPress to UUID_Minew_Charact, then subscribes it
        /// through UUID_Descr1. It has no wrapper of its own and runs inside the one in
        /// OnServicesDiscovered.
        /// </summary>
        private void EnableNotificationMinew(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            var t = AppData.CurrentRegisterService.ManDown ? 0 : 1;

            var ENABLE_KEY_DETECTION = Constants.ENABLE_KEY_DETECTION_VALUE_LongPress;
            var DESCRIPTOR = Constants.UUID_Descr1;

            var characteristic = fatService.GetCharacteristic(Constants.UUID_Minew_Charact);

            var s4 = characteristic.Descriptors;
            foreach (var i in s4)
            {
                Console.WriteLine("Descriptors=" + i.Uuid.ToString());
            }

            _service.EnableForDetect(gatt, fatService.GetCharacteristic(Constants.UUID_Minew_Charact),
                                             ENABLE_KEY_DETECTION);
            _service.SetCharacteristicNotification(gatt, characteristic,
                                                       DESCRIPTOR, true);
        }

        /// <summary>
        /// For each characteristic of the service, requests notification via EnableNotification and
        /// then once more directly through _service with the same descriptor.
        /// </summary>
        private void EnableNotificationMoto(BluetoothGatt gatt, BluetoothGattService fatService)
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var item in fatService.Characteristics)
                {
                    EnableNotification(gatt, fatService, item.Uuid, Constants.DEFAULT_DESCRIPTOR);
                    _service.SetCharacteristicNotification(gatt, item,
                                                               Constants.DEFAULT_DESCRIPTOR, true);
                }
            });
        }

        /// <summary>
        /// Prints every service, characteristic and descriptor UUID of the connection to the
        /// console, fetching each service again by UUID. It issues no GATT request and changes no
        /// state.
        /// </summary>
        private void EnableNotificationMoto2(BluetoothGatt gatt, BluetoothGattService fatService)
        {

            var uuidMoto = VoiceBle.CHARACTERISTICS_PTT_STATE;
            var uuidMoto2 = VoiceBle.CHARACTERISTICS_DESCRIPTOR;
            var listService = gatt.Services;
            foreach (var i in listService)
            {
                Console.WriteLine("Service===========" + i.Uuid?.ToString());
                var lisCharact = gatt.GetService(i.Uuid).Characteristics;
                foreach (var j in lisCharact)
                {
                    Console.WriteLine("Characteristics===========" + j.Uuid?.ToString());
                    var dd = j.Descriptors;
                    foreach (var k in dd)
                    {
                        Console.WriteLine("Descriptor===========" + k.Uuid?.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Treats every characteristic of the service alike. Each one gets this class's one-byte
        /// ENABLE_KEY_DETECTION_VALUE_LongPress write, then a default-descriptor subscription, so
        /// each characteristic costs two requests, in list order.
        /// </summary>
        private void EnableNotificationInrico(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var item in fatService.Characteristics)
                {
                    var characteristic = fatService.GetCharacteristic(item.Uuid);
                    _service.EnableForDetect(gatt, characteristic,
                                                 ENABLE_KEY_DETECTION_VALUE_LongPress);
                    _service.SetCharacteristicNotification(gatt, item,
                                                               Constants.DEFAULT_DESCRIPTOR, true);
                }
            });
        }

        /// <summary>
        /// Subscribes every characteristic with the default descriptor, without the detection write
        /// done by EnableNotificationInrico.
        /// </summary>
        private void EnableNotificationInrico2(BluetoothGatt gatt, BluetoothGattService fatService)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                foreach (var item in fatService.Characteristics)
                {
                    var characteristic = fatService.GetCharacteristic(item.Uuid);
                    _service.SetCharacteristicNotification(gatt, item,
                                                               Constants.DEFAULT_DESCRIPTOR, true);
                }
            });
        }

        /// <summary>
        /// Byte form used for InricoButtonBp01: 1 gives PTT and 0 gives PTTUp, with no held-button
        /// tracking.
        /// </summary>
        private void InricoClick(int keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                switch (keyValue)
                {
                    case 0: GattButton = ButtonGattType.FrontLeft_Up; break;
                    case 1: GattButton = ButtonGattType.FrontLeft_Down; break;
                }
            });
        }

        /// <summary>
        /// The same text within 2000 ms of the last accepted one is dropped, and the drop does not
        /// refresh _lastTime. So "+PTT=P" at 0 ms is accepted, dropped at 1500 ms and accepted
        /// again at 2100 ms. The debounce comparison is case-sensitive, while the matching below is
        /// not.
        /// </summary>
        private void InricoClick(string keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_lastKey.Equals(keyValue))
                {
                    var diff = AppData.DataTimeNow - _lastTime;
                    var seconds2 = diff.TotalMilliseconds;
                    if (seconds2 < 2000) return;
                }

                // Any accepted text becomes the new debounce key, even text matching nothing
                // below. An unknown message between two equal ones therefore lets the second
                // through.
                _lastKey = keyValue;
                _lastTime = AppData.DataTimeNow;

                // "+PTT=P" and "+PTT=R" give PTT and PTTUp, and "C:SOS*" gives OrangeUp, which
                // maps to SOS. Other text leaves GattButton no_action.
                if (keyValue.Equals("+PTT=P", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.FrontLeft_Down;
                else if (keyValue.Equals("+PTT=R", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.FrontLeft_Up;
                else if (keyValue.Equals("C:SOS*", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OrangeUp;
            });
        }

        /// <summary>
        /// Subscribes PTT868Charact1 with the default descriptor for both PTT868 service variants.
        /// </summary>
        private void EnableNotificationComuSystems(BluetoothGatt gatt, BluetoothGattService fatService)
        {
           
            EnableNotification(gatt, fatService, Constants.PTT868Charact1,
                                    Constants.DEFAULT_DESCRIPTOR);
        }

        /// <summary>
        /// Same value-to-button table and held-button logic as AinaClick. It shares CurrentButton
        /// with AinaClick and VAlrtClick.
        /// </summary>
        private void ComuSystemsClick(int keyValue)
        {
            switch (keyValue)
            {
                case 0:
                    switch (CurrentButton)
                    {
                        case ButtonGattType.FrontLeft_Down:
                            GattButton = ButtonGattType.FrontLeft_Up;
                            break;
                        case ButtonGattType.FrontRight_Down:
                            GattButton = ButtonGattType.FrontRight_Up;
                            break;
                        case ButtonGattType.OrangeDown:
                            GattButton = ButtonGattType.OrangeUp;
                            break;
                        case ButtonGattType.AINA_OrangeDown:
                            GattButton = ButtonGattType.AINA_OrangeUp;
                            break;
                        case ButtonGattType.OCW_PTTDowm:
                            GattButton = ButtonGattType.OCW_PTTUp;
                            break;
                        case ButtonGattType.OCW_OrangeDown:
                            GattButton = ButtonGattType.OCW_OrangeUp;
                            break;
                        case ButtonGattType.AINA_OrangeUp:
                        case ButtonGattType.OCW_PTTUp:
                        case ButtonGattType.OCW_OrangeUp:
                            break;
                    }
                    CurrentButton = ButtonGattType.no_action;

                    break;

                case 1:
                    if (CurrentButton == ButtonGattType.FrontLeft_Down)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.FrontLeft_Down;
                    }
                    CurrentButton = ButtonGattType.FrontLeft_Down;

                    break;

                case 2:
                    if (CurrentButton == ButtonGattType.OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OrangeDown;
                    }
                    CurrentButton = ButtonGattType.OrangeDown;

                    break;
                case 4:
                    if (CurrentButton == ButtonGattType.FrontRight_Down)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.FrontRight_Down;
                    }
                    CurrentButton = ButtonGattType.FrontRight_Down;
                    break;
                case 16:
                    if (CurrentButton == ButtonGattType.OCW_PTTDowm)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OCW_PTTDowm;
                    }
                    CurrentButton = ButtonGattType.OCW_PTTDowm;
                    break;
                case 8:
                    if (CurrentButton == ButtonGattType.OCW_OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.OCW_OrangeDown;
                    }
                    CurrentButton = ButtonGattType.OCW_OrangeDown;

                    break;
                case 32:
                    if (CurrentButton == ButtonGattType.AINA_OrangeDown)
                    {
                        GattButton = ButtonGattType.no_action;
                    }
                    else
                    {
                        GattButton = ButtonGattType.AINA_OrangeDown;
                    }
                    CurrentButton = ButtonGattType.AINA_OrangeDown;

                    break;
            }
        }

        /// <summary>
        /// Applies the same 2000 ms debounce as InricoClick(string), using its own _lastKeyCS and
        /// _lastTimeCS, and leaves CurrentButton alone. "+PTT=P" and "+PTT=R" give PTT and PTTUp.
        /// "+EMER=P" and "+EMER=R" give no action, then SOS. "+PTTB2=P" and "+PTTB2=R" give no
        /// action, then MAN_DOWN. "+PTTB1=P" and "+PTTB1=R" give no action, then PTT_X.
        /// </summary>
        private void ComuSystemsClick(string keyValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_lastKeyCS.Equals(keyValue))
                {
                    var diff = AppData.DataTimeNow - _lastTimeCS;
                    var seconds2 = diff.TotalMilliseconds;
                    if (seconds2 < 2000) return;
                }

                _lastKeyCS = keyValue;
                _lastTimeCS = AppData.DataTimeNow;

                if (keyValue.Equals("+PTT=P", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.FrontLeft_Down;
                else if (keyValue.Equals("+PTT=R", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.FrontLeft_Up;

                else if (keyValue.Equals("+EMER=R", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OrangeUp;
                else if (keyValue.Equals("+EMER=P", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OrangeDown;


                else if (keyValue.Equals("+PTTB2=P", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OCW_OrangeDown;
                else if (keyValue.Equals("+PTTB2=R", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OCW_OrangeUp;

                else if (keyValue.Equals("+PTTB1=R", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OCW_PTTUp;
                else if (keyValue.Equals("+PTTB1=P", StringComparison.InvariantCultureIgnoreCase)) GattButton = ButtonGattType.OCW_PTTDowm;
            });
        }
    }
}
