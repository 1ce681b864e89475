/*
 * Managed binding for the Java class android/app/ConnectClass. It exposes ten Java static fields
 * as static properties: one Context and nine strings. It also exposes the instance method
 * Connect(Context), which can be called from C# or overridden in a C# subclass. Each member
 * resolves its JNI field or method ID on first use and caches it in a static IntPtr, and all of
 * them reach the Java class through class_ref. The properties read and write the Java fields
 * directly, so their values live only on the Java side. Java calls reach a managed override of
 * Connect through the registered connector and the static n_Connect callback.
 */
using Android.Content;
using System;
using Android.Runtime;
using System.Text;
using Java.Lang;

namespace Android.App
{
    // Metadata.xml XPath class reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']"
    [global::Android.Runtime.Register("android/app/ConnectClass", DoNotGenerateAcw = true)]
    public class ConnectClass : global::Java.Lang.Object
    {
        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='contextThisApp']"
        [Register("contextThisApp")]
        public static global::Android.Content.Context ContextThisApp
        {
            // Reads the Java static field on every call; only the field ID is cached on the
            // managed side.
            get
            {
                // A zero ID means the field has not been resolved yet; it is looked up once by
                // name and JNI type signature, then reused by both getter and setter.
                if (contextThisApp_jfieldId == IntPtr.Zero)
                    contextThisApp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "contextThisApp", "Landroid/content/Context;");
                // GetStaticObjectField returns a JNI local reference, and TransferLocalRef hands
                // it to the returned wrapper, which then owns its release, so no DeleteLocalRef is
                // written here.
                return global::Java.Lang.Object.GetObject<global::Android.Content.Context>(JNIEnv.GetStaticObjectField(class_ref, contextThisApp_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            // Writes the Java static field itself, so the new value is seen by Java code as well
            // as by later managed reads.
            set
            {
                if (contextThisApp_jfieldId == IntPtr.Zero)
                    contextThisApp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "contextThisApp", "Landroid/content/Context;");
                // Turns the managed Context into a new local reference that must be released once
                // the field has been set.
                IntPtr native_value = JNIEnv.ToLocalJniHandle(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, contextThisApp_jfieldId, native_value);
                }
                finally
                {
                    // Runs even if SetStaticField throws, so every set releases its local
                    // reference and repeated sets do not fill the JNI local reference table.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        /// <summary>
        /// Cached JNI field ID for contextThisApp, shared by the getter and setter above; zero
        /// until the first access.
        /// </summary>
        static IntPtr contextThisApp_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='KeyCode']"
        [Register("KeyCode")]
        public static string KeyCode
        {
            // Same pattern as ContextThisApp, but the value crosses JNI as a java.lang.String.
            get
            {
                if (KeyCode_jfieldId == IntPtr.Zero)
                    KeyCode_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyCode", "Ljava/lang/String;");
                // GetString takes the local reference through TransferLocalRef and returns a
                // managed string built from it.
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, KeyCode_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (KeyCode_jfieldId == IntPtr.Zero)
                    KeyCode_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyCode", "Ljava/lang/String;");
                // NewString makes a Java string from the managed value as a local reference; the
                // finally block deletes it after SetStaticField has stored the value in the field.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, KeyCode_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        /// <summary>
        /// Field ID cache for KeyCode; each string property below has its own cache and repeats
        /// this getter and setter pattern under a different field name.
        /// </summary>
        static IntPtr KeyCode_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='KeyDown']"
        [Register("KeyDown")]
        public static string KeyDown
        {
            // Reads the Java field KeyDown with the same String signature as KeyCode.
            get
            {
                if (KeyDown_jfieldId == IntPtr.Zero)
                    KeyDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyDown", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, KeyDown_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (KeyDown_jfieldId == IntPtr.Zero)
                    KeyDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyDown", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, KeyDown_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr KeyDown_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='KeyLong']"
        [Register("KeyLong")]
        public static string KeyLong
        {
            // Reads the Java field KeyLong; the name and signature passed to GetStaticFieldID must
            // match the Java declaration for the lookup to succeed.
            get
            {
                if (KeyLong_jfieldId == IntPtr.Zero)
                    KeyLong_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyLong", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, KeyLong_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (KeyLong_jfieldId == IntPtr.Zero)
                    KeyLong_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyLong", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, KeyLong_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr KeyLong_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='KeyUp']"
        [Register("KeyUp")]
        public static string KeyUp
        {
            // Reads the Java field KeyUp in the same way.
            get
            {
                if (KeyUp_jfieldId == IntPtr.Zero)
                    KeyUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyUp", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, KeyUp_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (KeyUp_jfieldId == IntPtr.Zero)
                    KeyUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "KeyUp", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, KeyUp_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr KeyUp_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='PTTDown']"
        [Register("PTTDown")]
        public static string PTTDown
        {
            // Reads the Java field PTTDown in the same way.
            get
            {
                if (PTTDown_jfieldId == IntPtr.Zero)
                    PTTDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "PTTDown", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, PTTDown_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (PTTDown_jfieldId == IntPtr.Zero)
                    PTTDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "PTTDown", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, PTTDown_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr PTTDown_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='PTTUp']"
        [Register("PTTUp")]
        public static string PTTUp
        {
            // Reads the Java field PTTUp in the same way.
            get
            {
                if (PTTUp_jfieldId == IntPtr.Zero)
                    PTTUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "PTTUp", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, PTTUp_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (PTTUp_jfieldId == IntPtr.Zero)
                    PTTUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "PTTUp", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, PTTUp_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr PTTUp_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='SOSDown']"
        [Register("SOSDown")]
        public static string SOSDown
        {
            // Reads the Java field SOSDown in the same way.
            get
            {
                if (SOSDown_jfieldId == IntPtr.Zero)
                    SOSDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSDown", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, SOSDown_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (SOSDown_jfieldId == IntPtr.Zero)
                    SOSDown_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSDown", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, SOSDown_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr SOSDown_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='SOSLong']"
        [Register("SOSLong")]
        public static string SOSLong
        {
            // Reads the Java field SOSLong in the same way.
            get
            {
                if (SOSLong_jfieldId == IntPtr.Zero)
                    SOSLong_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSLong", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, SOSLong_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (SOSLong_jfieldId == IntPtr.Zero)
                    SOSLong_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSLong", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, SOSLong_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr SOSLong_jfieldId;

        // Metadata.xml XPath field reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/field[@name='SOSUp']"
        [Register("SOSUp")]
        public static string SOSUp
        {
            // Reads the Java field SOSUp in the same way.
            get
            {
                if (SOSUp_jfieldId == IntPtr.Zero)
                    SOSUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSUp", "Ljava/lang/String;");
                return JNIEnv.GetString(JNIEnv.GetStaticObjectField(class_ref, SOSUp_jfieldId), JniHandleOwnership.TransferLocalRef)!;
            }
            set
            {
                if (SOSUp_jfieldId == IntPtr.Zero)
                    SOSUp_jfieldId = JNIEnv.GetStaticFieldID(class_ref, "SOSUp", "Ljava/lang/String;");
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JNIEnv.SetStaticField(class_ref, SOSUp_jfieldId, native_value);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }
        static IntPtr SOSUp_jfieldId;

        /// <summary>
        /// Every field and method lookup in this class goes through here. FindClass resolves the
        /// Java class on the first call, stores its handle in java_class_handle, and returns that
        /// cached handle afterwards.
        /// </summary>
        internal static IntPtr class_ref
        {
            get
            {
                return JNIEnv.FindClass("android/app/ConnectClass", ref java_class_handle);
            }
        }

        /// <summary>
        /// The Java class where Java-side dispatch stops. Connect compares ThresholdType with the
        /// runtime type to choose between a virtual and a non-virtual call.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        protected override global::System.Type ThresholdType
        {
            get { return typeof(ConnectClass); }
        }

        /// <summary>
        /// Class handle filled in by FindClass through its ref argument; zero until class_ref is
        /// first read.
        /// </summary>
        internal static IntPtr java_class_handle;

        /// <summary>
        /// Used by the runtime to wrap an existing Java object; the transfer value says whether
        /// this wrapper takes over the given reference.
        /// </summary>
        protected ConnectClass(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Cached method ID of the Java no-argument constructor, used only when the exact type
        /// ConnectClass is created.
        /// </summary>
        static IntPtr id_ctor;
        // Metadata.xml XPath constructor reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/constructor[@name='ConnectClass' and count(parameter)=0]"
        [Register(".ctor", "()V", "")]
        public unsafe ConnectClass() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means the Java peer already exists, so no second Java object is
            // created.
            if (base.Handle != IntPtr.Zero)
                return;

            // For a managed subclass, the Java object is created from the subclass's own Java
            // type, found from GetType(). This lets Java calls to overridden methods reach the
            // managed override.
            if (GetType() != typeof(ConnectClass))
            {
                SetHandle(
                        JNIEnv.StartCreateInstance(GetType(), "()V"),
                        JniHandleOwnership.TransferLocalRef);
                // Creation happens in two steps: StartCreateInstance allocates the object, and
                // FinishCreateInstance runs the constructor on the handle that SetHandle has just
                // stored.
                JNIEnv.FinishCreateInstance(Handle, "()V");
                return;
            }

            // Plain ConnectClass instances call the Java <init>()V constructor by its cached
            // method ID.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            SetHandle(
                    JNIEnv.StartCreateInstance(class_ref, id_ctor),
                    JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor);
        }
        /// <summary>
        /// The delegate is created once and kept in a static field, so the marshaled callback stays
        /// reachable while Java can still call it.
        /// </summary>
        static Delegate? cb_Connect_Landroid_content_Context_;

        /// <summary>
        /// This handler is named in the Register attribute on Connect. The runtime calls it when
        /// registering a managed override, and it builds the wrapper delegate only on the first
        /// call.
        /// </summary>
        static global::System.Delegate GetConnect_Landroid_content_Context_Handler()
        {
            if (cb_Connect_Landroid_content_Context_ == null)
                cb_Connect_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_Z)n_Connect_Landroid_content_Context_);
            return cb_Connect_Landroid_content_Context_;
        }

        /// <summary>
        /// Java enters here when Connect is called on an object whose managed type overrides it.
        /// Both handles are wrapped with DoNotTransfer, so the Java caller keeps ownership of its
        /// references.
        /// </summary>
        static bool n_Connect_Landroid_content_Context_(IntPtr jnienv, IntPtr native__this, IntPtr native_context)
        {
            var __this = global::Java.Lang.Object.GetObject<global::Android.App.ConnectClass>(jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context>(native_context, JniHandleOwnership.DoNotTransfer);
            // Dispatches to the virtual managed Connect. An override that calls base.Connect ends
            // up in the method below, which runs the Java implementation.
            return __this.Connect(context);
        }

        /// <summary>
        /// Cached method ID for Connect(Context)Z, used only on the virtual call path.
        /// </summary>
        static IntPtr id_Connect_Landroid_content_Context_;
        // Metadata.xml XPath method reference: path="/api/package[@name='android.app']/class[@name='ConnectClass']/method[@name='Connect' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register("Connect", "(Landroid/content/Context;)Z", "GetConnect_Landroid_content_Context_Handler")]
        public unsafe virtual bool Connect(global::Android.Content.Context context)
        {
            if (id_Connect_Landroid_content_Context_ == IntPtr.Zero)
                id_Connect_Landroid_content_Context_ = JNIEnv.GetMethodID(class_ref, "Connect", "(Landroid/content/Context;)Z");

            // The single Context argument is passed in a stack-allocated JValue array.
            var __args = stackalloc JValue[1];
            __args[0] = new JValue(context);
            bool __rm;
            // When the runtime type is exactly ConnectClass, a normal virtual JNI call lets Java
            // dispatch. For a subclass, a non-virtual call on ThresholdClass runs the Java
            // ConnectClass body directly. A virtual call there would dispatch back to the managed
            // override and recurse. The method ID on that path is looked up on every call.
            if (GetType() == ThresholdType)
                __rm = JNIEnv.CallBooleanMethod(Handle, id_Connect_Landroid_content_Context_, __args);
            else
                __rm = JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "Connect", "(Landroid/content/Context;)Z"), __args);
            return __rm;
        }

    }
}
