/*
 * Holds the Spanish text for the app's interface as one LanguageType object. The object is built
 * once, during type initialization of ES, by a single object initializer and is exposed through
 * the static field GetTranslate. Each assignment pairs a text key with its Spanish string. The
 * keys are grouped by #region blocks and divider comments into notifications, toasts, service
 * status, PTT, settings, map, tasks, alerts, login and menu text. The #region blocks only fold
 * text in the editor and have no effect at run time.
 */
using TRBOnet.Mobile;


/// <summary>
///************ Traducction 
/// </summary>
public class ES
{

	/// <summary>
	/// GetTranslate is a field, not a method, so callers read it without a call, and every read
	/// returns the same instance. The readonly modifier fixes only the reference; the object
	/// initializer itself needs each named property to have an accessible setter or init accessor.
	/// Any LanguageType property not assigned here keeps the default that LanguageType gives it.
	/// Several values carry an embedded \n for a line break, escaped \" quotes, or leading or
	/// trailing spaces and colons, and these characters appear as-is wherever the strings are shown
	/// or joined with other text.
	/// </summary>
	public static readonly LanguageType GetTranslate = new LanguageType
	{
        #region Notifications for Background mode
        Notification_Welcome = "Bienvenido!",
	    #endregion

       #region Toast
        BleServices = "Habilitar detección de caídas?\nTRBOSOS  será notificado cuando  un evento de caída sea detectado.",
        AttachDosntSent = "Mensaje no enviado",
        AttachSendAgain = "Enviar mensaje otra vez?",
        On = "Encendido",
        Off = "Apagado",
        AvailableDevices = "Botones V.ALRT disponibles",
        AttachText = "Describa el incidente:",
        NowAgo = "justo ahora",
        DAgo = "d. atrás",
        HAgo = "h. atrás",
        MinAgo = "min atrás",
        SecAgo = "sec atrás",
        MyLocation = "Mi ubicación",
        TurnOnLocationServices = "Active los servicios de ubicación para determinar su ubicación actual",
        ExitToLogin = "¿Está seguro de que desea salir?",
        CheckInTimer = "Temporizador de Check-in",
        FirstAID = "PRIMEROS AUXILIOS\n",

        ReportIncident = "REPORTE\nINCIDENTE",

        Unknown = "desconocido",

        Alert = "ALARMA",
        Firefighters = "Bomberos",
        Police = "POLICÍA",
        Emergency = "EMERGENCIA",
        Email = "Correo electrónico",
        University = "Universidad",
       Stop = "Para",
        #endregion

        Call = "Llamada GSM",

        //------- service:
        Service_Connected = "Conectado",
        Service_Started = "Empezado",


	    CLOSE = "CERRAR",
		Start = "Iniciar",
		Min = "min",
		Close = "Cerrar",
		ADD = "Agregar",
		Back = "Volver",
		Remove = "Quitar",
		Cancel = "Cancelar",
		Text_NotExists = "No existe ",


	    Notification_HomeGroup = "Grupo de origen",
        QuickMessages = "Mensajes rapidos",

	    Text_PleaseEnterText = "Por favor, introduzca de texto!",

	    Map_OpenPttMessage = "Esta seguro que desea abrir la ventana PTT",
        Map_Anotation_Radios = "Radios:",
        Map_OpenPtt = "Abrir PTT",
        Map_OpenLocation = "Ver en mapas Apple",
        Map_OpenMessage = "Abrir mensajes",

	    GPSALert_SettingsTitle = "Cambiar la configuración de ubicación?",
		GPSALertGPSALert_SettingsMessage = "Para cambiar el modo de ubicación, la configuración de su dispositivo debe actualizarse ",
		GPSALert_WarningGPSOffMode = "En la configuración de la aplicación AHORRO DE ENERGÍA, está seleccionado \"Sin ubicación y GPS\" modo de ubicación, pero en la configuración del dispositivo, la ubicación (GPS) ahora está activada. Por favor cambie la configuración de su dispositivo.",
		GPSALert_WarningSavingMode = "En la configuracion de la aplicación AHORRO DE ENERGÍA, esta seleccionado\"Ahorro de Energia\" modo de ubicación, pero en la configuración del dispositivo el modo de ubicación ahora es \"Alta precisión\". Cambie la configuración de su dispositivo.",
		MaximumNumberOfSimultaneousVoice ="Se ha superado el número máximo de conexiones de voz simultáneas",

        //----------------micro
        MicOff = "Micrófono apagado",
        TurnOnMicrophoneInSettings = "Encienda el micrófono en Ajustes para permitir el acceso del micrófono",

        //---------------------Location
        Settings = "Ajustes",
        LocationServicesOff = "Servicios de ubicación desactivados",
//----------------prog---------------
        Notification_WaitingConnection = "Esperando la conexión",

        iBeaconBluetoothDisable = "Presione para Habilitar Bluetooth",
        iBeaconLocationDisable = "Presione para Habilitar Servicios de Localización",
        iBeaconLocationPermisiion = "Presione para permitir que TRBOnet Mobile acceda a la ubicación de este dispositivo",

        SearchBeacon = "Buscando beacons",
        BeaconDefautName = "Sin nombre",

	    Notification_ConnectionProblem = "Problema de conexión",
		Notification_PrivateCall = "Llamada privada",
		Notification_GroupCall = "Llamada grupal",
		Notification_ChangedTask = "La tarea fue cambiada",
		Notification_YouHaveANewMessage = "Tiene un nuevo mensaje",
		Notification_YouHaveANewTask = "Tiene una nueva tarea",
		Notify_CallAlert = "Solicitud para hablar",
		Notification_ALARM = "ALARMA",
		Notification_DownloadUpload = "Transferencia de archivos",
		Notification_LimitedFunctionality = "Funcionalidad limitada",
		Service_ConnectionProblem = "Problema de conexión",

		SearchBar_Search = "Buscar...",
		PTT_FreeChannel = "CANAL LIBRE",
		PTT_PrivateCall = "LLAMADA PRIVADA",
		PTT_GroupCall = "LLAMADA GRUPAL",
		PTT_Disabled = "DESHABILITADO",
		PTT_PTT = "PTT",
		PTT_Waiting = "Esperando...",
		PTT_MicOFF = "Micrófono apagado",
		PTT_Talk = "Hablar",
		PTT_Connecting = "Conectando...",
		PTT_Error = "Error",
		PTT_Unknown = "Desconocido",
		PTT_SipPhone = "Telefono SIP",
		PTT_Messages = "Mensajes",
		Text_InfoMessages = "Mensajes de Información",

		PTT_Min = "min",
		PTT_Max = "max",
		PTT_Volume = "volumen",

	    SettingsList_LogDiagnostic = "Mensajes de información del sistema",
        SettingsList_LogDiagnosticDetaile = " Habilitar/deshabilitar mensajes de información del sistema en el registro",
		SettingsList_LogMessageRecv = "Mensajes entrantes",
		SettingsList_LogMessageRecvDetaile = "Habilitar/deshabilitar mensajes entrantes en el registro",
		SettingsList_LogMessageSend = "Mensajes salientes",
		SettingsList_LogMessageSendDetaile = "Habilitar/deshabilitar mensajes salientes en el registro",
		SettingsList_LogStatistics = "Estadísticas de sesiones de voz",
		SettingsList_LogStatisticsDetaile = "Habilitar/deshabilitar estadísticas de sesiones de voz en el registro",
		SettingsList_LogError = "Mensajes de Error",
		SettingsList_LogErrorDetaile = "Habilitar/deshabilitar los mensajes de error recibidos en el registro ",
		SettingsList_HardweareVolume = "Use los Botones de Volumen como PTT",
		SettingsList_HardweareVolumeDetaile = "Nota! El volumen multimedia se cambiara automáticamente en el cuadro PTT a un valor fijo",
		SettingsList_HardwearExternal = "Manejo de botones PTT externos",
		SettingsList_HardwearExternalDetaile = "Habilitar/Inhabilitar el manejo de los botones externos PTT",
		SettingsList_HardweareBluetoothVolume = "Botón externo de bluetooth",
		SettingsList_HardweareBluetoothVolumeDetaile = "Haga clic en un botón Bluetooth (volumen o cámara) para usarlo como conmutador (activar / desactivar PTT)",
		SettingsList_Language = "Lenguaje",
		SettingsList_LanguageText = "Elija el idioma de la aplicación",

	    SettingsList_AUDIO = "AUDIO",
        HardweareButtons = "BOTONES DE PTT DE HARDWARE",
		SettingsList_TalkPermitTone = "Tono de permiso para hablar",
		SettingsList_UseBluetoothHeadset = "Auricular Bluetooth",
        SettingsList_EnableDisableBluetoothHeadset = "Activar/desactivar el uso de los auriculares Bluetooth",
        SettingsList_EnableDisabletalkPermitTone = "Habilitar/Deshabilitar tono de permiso para hablar",
        SettingsList_IncomingTalkTone = "Tono de conversación entrante",
        SettingsList_EnableDisableIncomingTalkTone = "Activar/Desactivar tono de conversación entrante",
        SettingsList_OutgoingTransmissionTone = "Tono de fin de transmisión saliente",
        SettingsList_EnableDisableOutgoingTransmissionTone = "Habilitar/Deshabilitar el tono de fin de transmisión ",

		//----------------------------NOTIFICATIONS
        SettingsList_NOTIFICATIONS = "NOTIFICACIONES",
        SettingsList_LOCATIONMAPS = "UBICACIÓN Y MAPAS",
        SettingsList_APPEARANCE = "APARIENCIA",
        SettingsList_UpdateInterval = "INTERVALO DE ACTUALIZACIÓN",
        SettingsList_EditServerDataUpdateInterval = "Editar intervalo de actualización de datos del servidor (segundos)",

		SettingsList_FlashBlinking = "Destello de Flash",
		SettingsList_EnableDisableFlashBlinking = "Habilitar/deshabilitar el destello de flash al recibir una Alarma y Solicitud para hablar ",
		SettingsList_Vibrate = "Vibrar",
		SettingsList_EnableDisableVibrate = "Activar/desactivar la vibración para el botón PTT y otras notificaciones",
		SettingsList_SilentMode = "Modo Silencioso ",
		SettingsList_EnableDisableAllSoundNotifications = "Desactivar todas las notificaciones de sonido",
		SettingsList_JobStatusConfirmation = "Confirmación del estado de la orden de trabajo",
		SettingsList_ShowJobStatusUpdateConfirmations = " Mostrar confirmaciones de actualización de las ordenes de trabajo ",

		//------------------------------MAP

		SettingsList_MAPTYPE = "TIPO DE MAPA",
		SettingsList_SetsTheTypeOfMapTilesToDisplay = "Establezca el tipo de títulos de mapas para mostrar",

		SettingsList_Hybrid = "Hibrido",
		SettingsList_Terrain = "Terreno",
		SettingsList_TerrainText = "Muestra un mapa físico basado en la información del terreno",
		SettingsList_NormalText = "Muestra la vista predeterminada del mapa de carreteras",
        SettingsList_Normal = "Mapa vial",
		SettingsList_GroupPTTNotification = "Toasts de Información",
		SettingsList_GroupPTTNotificationDetail = "Activar/Descactivar los toasts de información en la interfaz",
		SettingsList_HybridText = "Una combinación de imágenes satelitales y cartográficas",
		SettingsList_HybridFlyover = "Sobrevuelo Hibrido",
		SettingsList_HybridFlyoverText = "Un sobrevuelo que combina imágenes satelitales y cartográficas",
        SettingsList_Satellite = "Satélite",
		SettingsList_SatelliteText = "Fotos tomadas desde el espacio",
		SettingsList_SatelliteFlyover = "Sobrevuelo satelital",
		SettingsList_SatelliteFlyoverText = "Sobrevuelo utilizando imágenes de satélite",
		SettingsList_Standard = "Estandar",
		SettingsList_StandardText = "Imágenes cartográficas estándar",
        SettingsList_SatelliteTextGoogle = "Muestra imágenes de satélite de Google Earth",
		SettingsList_HybridTextGoogle = "Muestra una mezcla de vistas normales y de satélite",

		//--------------------------------Filters 
		 SettingsList_FILTERS = "FILTROS",
		SettingsList_FILTERSText = "Seleccionar los filtros de audio a aplicar",
		SettingsList_AEC = "AEC",
		SettingsList_AECText = " Cancelación de eco acústico del filtro de audio ",
		SettingsList_VAD = "VAD",
		SettingsList_VADText = "Filtro de audio Detección de actividad de voz",
		SettingsList_ANS = "ANS",
		SettingsList_ANSText = "Supresión de ruido de audio",
		SettingsList_AGC = "AGC",
		SettingsList_AGCText = "Control de ganancia automática",
		SettingsList_CNG = "CNG",
		SettingsList_CNGText = "Generador de ruido de confort",
		SettingsList_KeepScreenON = "Mantener la pantalla encendida",
		SettingsList_KeepScreenONText = "Evite que la pantalla se duerma",
		SettingsList_AlarmButton = "Ocultar el botón de alarma",
		SettingsList_AlarmButtonText = "Ocultar botón de alarma en la interfaz",
      
	    //-------------------------SCREEN
        SettingsList_BrightnessSaving = "Brillo de la pantalla",
        SettingsList_BrightnessSavingDETAIL = "Disminuya el brillo de la pantalla para ahorrar energía",



        //------------------------UI---------------------
        SettingsList_ContactMode = "CLICK EN CONTACTO",
        SettingsList_ContactModeDetail = "Seleccione una acción para el click ",
        SettingsList_ContactModePTT = "Caja PTT ",
        SettingsList_ContactModePTTDetail = "Haciendo click en el contacto se abrirá la caja PTT ",
        SettingsList_ContactModeMessage = "Caja de Mensajes ",
        SettingsList_ContactModeMessagDetail = "Haciendo click en el contacto se abrirá la caja de mensajes",

        SettingsList_UnlockScreenPTT = "Desbloquear pantalla en llamada entrante de PTT",
        SettingsList_UnlockScreenPTTDETAIL = " Seleccione esta opción para encender la pantalla cuando llega una llamada PTT",
        SettingsList_UnlockScreenAlarm = "Desbloquear pantalla en llamada de emergencia o solicitud para hablar",
        SettingsList_UnlockScreenAlarmDETAIL = "Seleccione esta opción para encender la pantalla cuando llegue una Solicitud para hablar o Llamada de emergencia",
        SettingsList_ShowOnLockScreen = "Mostrar en pantalla de bloqueo",
        SettingsList_ShowOnLockScreenDETAIL = "Seleccione esta opción para mostrar la aplicación en la pantalla de bloqueo",

		SettingsList_HideSystemNames = "Ocultar nombres de sistema",
		SettingsList_HideSystemNamesText = "Ocultar el nombre del sistema en la lista de grupos",
		//---CODECS
		SettingsList_CODECS = "CODECS",

		SettingsList_CODECSText = "Seleccione los codecs de audio para ser soportados",
		SettingsList_KbitSec = "kbit/s",
		SettingsList_KHZ = "KHZ",
		SettingsList_NOGPS = "Sin ubicación y GPS",
		SettingsList_PowerSaving = "Ahorro de energía",
		SettingsList_LOCATIONMODE = "POSICIÓN DE EXACTITUD",
		SettingsList_LOCATIONMODEDETAIL = "Modo de ubicación",

		SettingsList_ImageQualityInfo = "Seleccione la calidad de las imágenes para compresión",
		SettingsList_VideoQualityInfo = "Seleccione el tamaño máximo de la video para compresión",
		SettingsList_ImageSizeInfo = "Seleccione el tamaño máximo de la imagen para compresión",
		SettingsList_MessageImageSize = "TAMAÑO DE IMAGEN",
		SettingsList_MessageImageSizeDetail = "El tamaño máximo de las imágenes adjuntas",
		SettingsList_MessageImageQuality = "CALIDAD DE IMAGEN",
		SettingsList_MessageImageQualityDetail = "La calidad de las imágenes adjuntas",
		SettingsList_MessageVideoQuality = "CALIDAD DE VIDEO",
		SettingsList_MessageVideoQualityDetail = "La calidad de las videos adjuntas",

		SettingsList_HighAccuracy = "Alta precisión",
		SettingsList_NoGPSDetail = "La detección de ubicación está deshabilitada",
		SettingsList_PowerSavingDetail = "Utiliza redes móviles y Wi-Fi para estimar su ubicación",
		SettingsList_POWERSAVINGHeader = "AHORRO DE ENERGIA",
	    SettingsList_HighAccuracyDetail = "Utiliza GPS, Wi-Fi y redes móviles para estimar su ubicación",
		SettingsList_MessageAmountItem = "mensajes",
		SettingsList_MessageAmountItemDetail = "Defina la cantidad máxima",
		SettingsList_MessageHistory = "MENSAJES",
		SettingsList_MessageAmount = "CANTIDAD MAXIMA",
		SettingsList_MessageAmountDetail = "La cantidad de mensajes almacenados por cada contacto",
		SettingsList_LockScreen = "Bloqueo de Pantalla",
		SettingsList_PushNotifyIPItem = "Mostrar parámetros de conexión",
		SettingsList_PushNotifyIPItemDetail = "Mostrar el ID  Sip, el servidor IP y el puerto del servidor",
		SettingsList_AppSystemPushItem = "SISTEMA DE APLICACIÓN PUSH",
		SettingsList_AppSystemPushItemDetail =	"Cambie la configuración del sistema de aplicación PUSH",
		SettingsList_PushNotifyDisconnectItem = "Mostrar botón de desconexión",
		SettingsList_PushNotifyDisconnectItemDetail = "Mostrar el botón rápido con acción de desconexión",
		SettingsList_BACKGROUNGMODE = "MODO SEGUNDO PLANO",
		SettingsList_BACKGROUNGMODEDetail = "Tipo de trabajo de servicio en segundo plano",
		SettingsList_BGAlways = "Trabajo tiempo completo",
		SettingsList_BGAlwaysDetail =	"El servicio funciona constantemente, hasta que elija la desconexión",
		SettingsList_BGDestroy = "Se detiene cuando se cierra en la lista de aplicaciones en ejecución",
		SettingsList_BGDestroyDetail = "El servicio se detiene cuando elimina la aplicación de la lista de aplicaciones en ejecución",
		SettingsList_BGPause = "Se detiene cuando se minimiza",
		SettingsList_SettingsList_BGPauseDetail = "El servicio se detiene al minimizar la aplicación",
		SettingsList_AlwaysCompression = "Dialogo de confirmación de optimización ",
		SettingsList_AlwaysCompressionDetail = "Siempre use compresión de imagen y reducción de tamaño",

		GPS_ErrorTitle = "Advertencia GPS!",
		GPS_ErrorMessage = "Su ubicación GPS no se puede encontrar. Por favor revise los servicios de Google Play en su dispositivo.",

		Alarm_EmergencyCall = "Llamada de Emergencia", 
		Alarm_CallAlert = "Solicitud para hablar",
		Alarm_OpenPTT = "Abrir PTT",
		Alarm_Dismiss = "Descartar",

		Text_Me = "Yo:",
		Text_Today = "Hoy",
		Text_ResendMessage = "Reenviar mensaje.",
		Text_DoYouWantToResendThisMessage = "Usted quiere reenviar este mensaje?",
		Text_WaitingUpload = "Pendiente de subir...",
		Text_WaitingDownload = "Pendiente de descargado...",
		Text_ImageCompession = "Quiere comprimir las imágenes adjuntas a formato JPEG?",
 
		//--------Attach statuses------------
		Text_RegisterData = "Datos de Registro ",
		Text_Uploaded = "Cargado",
		Text_Uploading = "Cargando...",
		Text_Downloaded = "Descargado",
		Text_Downloading = "Descargando...",
		Text_FileCreateFailure = "Error de creación de archivo",
		Text_TryingToSend = "Tratando de enviar",
		Text_MessageAborted = "Transferencia de archivos abortada",
		Text_Delivered = "Entregado",
		Text_MessageNotSent = "Mensaje no enviado",
		Text_MessageDownloadFailure = "No disponible, inténtelo de nuevo más tarde", 
		Text_MessageNeedDownload = "Necesita ser descargado",
		//-----------Attach statuses------------
		 
		Text_Processing = "Tratamiento...",
		Text_MessageFailureCreateFile = "Error al crear la salida del archivo",
		Text_Send = "Enviar",
		Text_MessageFailure = "Falla",
		Text_NewMessage = "Nuevo Mensaje",
		Text_NewMessageUnavailable = "No disponible para respuestas",

		MapFilters_RadioONGPSON = "Radio: Encendido con GPS",
		MapFilters_RadioONGPSOFF = "Radio: Encendido sin GPS",
		MapFilters_RadioOFF = "Radio: APAGADO",
		MapFilters_RadioALARM = "Radio: ALARMA",
		MapFilters_RadioBEACON = "Radio: BEACON",
		MapFilters_BEACON = "BEACON",
		//Jobs 

		TaskState_Assigned = "Asignado",
		TaskState_Cancelled = "Cancelado",
		TaskState_Completed = "Completado",
		TaskState_InProgress = "En progreso",
		TaskState_New = "Nuevo",
		TaskState_Rejected = "Rechazado=",
		TaskState_Removed = "Removido",
		TaskState_Unassigned = "Sin asignar",
		TaskState_Accepted = "Aceptado",

		Map_MyLocation = "Mi localización",
		Task_Received = "Recibido:",
		Task_Deadline = "Fecha tope:",
		Task_TextDeadline = "no especificado",

		Task_Accept = "Aceptar",
		Task_Reject = "Rechazar",
		Task_InProgress = "En progreso",
		Task_Complete = "Complado",
		Task_RemoveFromLog = "Remover de los logs",
		Task_SorryThisActionIsUnavailable = "Lo siento esta acción no está disponible",
		Task_PleaseTryLater = " Por favor intente más tarde.",

		Task_PleaseContactYourTRBOnetAdministrator = "Por favor contacte a su administrador de TRBONET.",
		Task_AreyouSureYouWantToUpdateTheJobStatus = "¿Está seguro de que desea actualizar el estado de la orden de trabajo?",
		Task_AreYouSureYouWantToDeleteTheJob = "¿Está seguro de que quiere eliminar la orden de trabajo?",
		AlertMessage_CurrentMobileClientIsNotCompatibleWithThisTRBOnetServerVersion = "El cliente móvil actual no es compatible con esta versión del servidor TRBOnet.",
		AlertMessage_PleaseContactYourNetworkAdministrator = "Por favor contacte su administrador de red.",
		AlertMessage_TheUserDoesNotExist = "El usuario no existe.",
		AlertMessage_PleaseCheckTRBOnetConf = "Por favor revise la configuración de TRBONET.",
		AlertMessage_YourPasswordIsIncorrect = "Su contraseña es incorrecta.",
		AlertMessage_ServiceUnavailable = "Servicio no disponible.",
		AlertMessage_PleaseCheckYouConnectionSettings = "Por favor compruebe su configuración de conexión.",
		AlertMessage_603 = "Rechazado.",
		AlertMessage_UnableToConnectToTheServer = "No es posible conectarse al servidor",
		AlertMessage_Information = "Información",
		AlertMessage_VoipPort = "Primer puerto VoIP incorrecto! Rango de puerto válido:",
		AlertMessage_Or = "o",
		AlertMessage_YouAlreadyRegisteredOfflineFirst = " Ya está registrado, desconéctese primero!",
		AlertMessage_PleaseEnterAPort = "Por favor, introduzca un puerto!",
		AlertMessage_IncorrectPort = "Puerto Incorrecto!",
		AlertMessage_PleaseEnterYourSIPID = "Por favor ingrese su SIP ID!",
		AlertMessage_PleaseEnterAPassword = " Por favor ingrese una contraseña!",
		AlertMessage_PleaseEnterAServerAddress = "Por favor ingrese una dirección de servidor!",
		//Notificacion de alarm
		AlarmMessage_SendAlarmMessage = "Enviar mensaje de alarma!",
		AlarmMessage_SendCallAlert = "Enviar solicitud para hablar?",
		AlarmMessage_OpenMessage = "Su transmisión será terminada!",
		AlarmMessage_AreYouSure = "Esta seguro?",
		AlertMessage_Yes = "Si",
		AlertMessage_No = "No",
		AlarmMessage_AlarmHasBeenDelivered = "La alarma ha sido entregada!",
		AlarmMessage_NotBeingDelivered = "Alarma no entregada!",
		AlertMessage_MakeCallFailure = "Hacer llamada de falla",
		AlertMessage_MakeCallFailureIPV6ApiNo23 = "Ahora está conectado a la red ipv6. Las llamadas de voz no son compatibles con su versión de Android ",
		AlarmMessage_CallAlertHasBeenDelivered = "Se ha entregado la solicitud de hablar!",
		AlarmMessage_CallAlertNotBeingDelivered = "No se ha entregado la solicitud de hablar!",
		PTTUnavailableAtTheMoment = "La caja de PTT no está disponible en este momento",

		//Text Message
		Text_ChooseContact = "ELIGE UN RECEPTOR",
		Text_TextMessage = "MENSAJES DE TEXTO",
		TextMessage_RadioIsTurnedOffOrUnobtainable = "La radio está apagada o inalcanzable",
		TextMessage_UnitNotFound = "Unidad no encontrada",
		TextMessage_CallMissed = "Llamada perdida",
		AlertTextMessage_TheSubscriberIsOnACallAtTheMoment = "Llamada perdida",
		AlertTextMessage_TheSubscriberAlarm = "Alarma perdida",
		AlertTextMessage_AreYouSureYouWantToDeleteAllTextMessages = "Seguro que quiere borrar todos los mensajes de texto?",
		AlertTextMessage_AreYouSureYouWantToDeleteIps = "Seguro que quiere borrar este item?",
		AlertTextMessage_Delete = "Borrar",
		AlertTextMessage_Messages = "mensajes",
		//--------------GroupPtt
		Service_Establishing = "Estableciendo Conexión...",
		Service_ConnectedGPSOn = "Conectando con GPS",
		Service_ConnectedBeaconOn = "Conectado con balizas",
		Service_ConnectedWithoutLocation = "Conectando sin ubicación",

		EnabledBluetooth = "Bluetooth activado",
		EnableBluetooth = "Encender el bluetooth",
		BeaconFilterNull = "Valor del filtro de iBeacons no especificado. Por favor contacte a su administrador de TRBONET.",

		GroupIncomingCall = "Llamada grupal: ",
		//--------LOGIN LAYOUT ---------- 
		Login_IPaddresOrHost= " Dirección IP o nombre de host ",
		Login_Version= "Versión",
		Login_Port= "Puerto",
		Login_FirstVoIpPort= "Primer puerto VoIP",
		Login_CaseSensitive= "distingue mayúsculas y minúsculas",
		Login_SIPId= "SIP ID",
		Login_Password= "Contraseña",
		Login_Connect= "CONECTAR",
		Login_EstablishingConn= "Estableciendo conexión...",
		Login_DisconnectServer= "Desconexión del servidor...",
		TrboWarning= "Para funcionar correctamente, la versión del servidor TRBOnet requerida es: 5.2.5 y superior.",
		Login_CancelConn= "Se canceló la conexión...",
		Login_Cancel= "CANCELAR",
		
		//-------Notify 
		Notify_Alarm = "Llamadas de Emergencia",
		Notify_Message = "Mensajes",
		Notify_Task = "Tareas",
		Notify_DisconnectApp = "DESCONECTAR",
		Notify_TerminateApp = "Desconectado! Toque para conectar.",

		Radio_Radios = "RADIOS",
		Radio_TalkGroups = "GRUPOS",
		Radio_Dispatchers = "DESPACHADORES",
		Radio_CancelAlarmState = "Cancelar estado de alarma",
		Radio_AreYouSureYouWantToCancelTheAlarmStatel = "Está seguro de que desea cancelar el estado de alarma por ",
		Ok = "Ok",
		Reset = "Resetear",
		RadioFilter_Update = "Actualizar",
		RadioFilter_RadioRange = "Rango de Radio",
		RadioFilter_YouCanDefine = "Puede definir un rango de radios especificando su mínimo y máximo ID",
		Menu_Online = "En línea",
		Menu_Offline = "Desconectado",
		Menu_Radio = "Contactos",
		Menu_Jobs = "Tareas",
		Menu_Maps = "Mapas",
		Menu_Text = "Mensajes",
		Menu_Logs = "Registros",
		Menu_Beacons = "Beacons",
		BeaconsRange = "BEACONS EN RANGO",
		SettingsList_Logs = "REGISTROS",
		Menu_Settings = "Ajustes",
		Menu_About = "Acerca de",
		Menu_Disconnect = "Desconectar",
		Menu_DontDist = "No Molestar",
		Camera = "Cámara",
		ChooseFiles = "Archivos",
		ChoosePhoto= "Foto",
		ChooseGallery = "Galeria",
		ChooseVideo = "Video",
		Jobs_CurrentJob = "Tareas Actuales",
		Jobs_JobsLob = "Registro de Tareas",
		Maps_Filter = "Filtro",
		IPsLabelInfo = "Administrador de conexión",
		GoBack ="Presione de nuevo para minimizar",
		ChooseFileLimited = "Oops ... Solo puedes adjuntar 5 archivos.",
		Notify_More = "MAS",
		Attachments = "Adjuntos",
		About_Version = "Versión",
		Search = "Buscar",

		Setting_ApplicationSettings = "AJUSTES DE LA APLICACIÓN",
		Setting_YouMustSelectAtLeastOneCodec = "Debe seleccionar al menos un codec!"
	};
}
