using System;

/// <summary>
/// Each F maps a Java float to a C# float, both 32-bit, so the four letters here give p0 to p3 in
/// the same order.
/// </summary>
internal delegate void _JniMarshal_PPFFFF_V (IntPtr jnienv, IntPtr klass, float p0, float p1, float p2, float p3);
/// <summary>
/// With a single F, the only argument after the two pointers is p0.
/// </summary>
internal delegate void _JniMarshal_PPF_V (IntPtr jnienv, IntPtr klass, float p0);
/// <summary>
/// A trailing L means the Java side returns an object, delivered as an IntPtr reference rather than
/// a managed object.
/// </summary>
internal delegate IntPtr _JniMarshal_PPIIIIII_L (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3, int p4, int p5);
internal delegate void _JniMarshal_PPIII_V (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2);
internal delegate int _JniMarshal_PPII_I (IntPtr jnienv, IntPtr klass, int p0, int p1);
internal delegate void _JniMarshal_PPILIIIIII_V (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, int p2, int p3, int p4, int p5, int p6, int p7);
/// <summary>
/// Every Java reference type collapses to IntPtr. One delegate therefore serves all descriptors
/// that differ only in object types, and the name and parameter list must change together.
/// </summary>
internal delegate int _JniMarshal_PPILIILILIILLZL_I (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, IntPtr p10, bool p11, IntPtr p12);
/// <summary>
/// Letter order is significant: an (object, int) method would need a separate PPLI type, because
/// its parameters arrive in a different order from the int-then-reference order here.
/// </summary>
internal delegate int _JniMarshal_PPIL_I (IntPtr jnienv, IntPtr klass, int p0, IntPtr p1);
internal delegate int _JniMarshal_PPI_I (IntPtr jnienv, IntPtr klass, int p0);
/// <summary>
/// PPI_I, PPI_J and PPI_V take the same arguments but must be separate types, because the return
/// type is part of a delegate's signature.
/// </summary>
internal delegate long _JniMarshal_PPI_J (IntPtr jnienv, IntPtr klass, int p0);
internal delegate void _JniMarshal_PPI_V (IntPtr jnienv, IntPtr klass, int p0);
/// <summary>
/// J maps a Java long to a C# long, both 64-bit. Here: long p0, ints p1 to p3, IntPtr p4 and int
/// p5.
/// </summary>
internal delegate void _JniMarshal_PPJIIILI_V (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2, int p3, IntPtr p4, int p5);
internal delegate int _JniMarshal_PPJIIIZ_I (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2, int p3, bool p4);
internal delegate int _JniMarshal_PPJIII_I (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2, int p3);
internal delegate void _JniMarshal_PPJIILI_V (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2, IntPtr p3, int p4);
internal delegate int _JniMarshal_PPJII_I (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2);
/// <summary>
/// A J after the underscore means a 64-bit long result, and a J in front means a long first
/// argument; both appear in this name.
/// </summary>
internal delegate long _JniMarshal_PPJII_J (IntPtr jnienv, IntPtr klass, long p0, int p1, int p2);
internal delegate void _JniMarshal_PPJILII_V (IntPtr jnienv, IntPtr klass, long p0, int p1, IntPtr p2, int p3, int p4);
internal delegate int _JniMarshal_PPJI_I (IntPtr jnienv, IntPtr klass, long p0, int p1);
internal delegate void _JniMarshal_PPJI_V (IntPtr jnienv, IntPtr klass, long p0, int p1);
internal delegate void _JniMarshal_PPJJLI_V (IntPtr jnienv, IntPtr klass, long p0, long p1, IntPtr p2, int p3);
internal delegate int _JniMarshal_PPJJLLL_I (IntPtr jnienv, IntPtr klass, long p0, long p1, IntPtr p2, IntPtr p3, IntPtr p4);
internal delegate void _JniMarshal_PPJJLLL_V (IntPtr jnienv, IntPtr klass, long p0, long p1, IntPtr p2, IntPtr p3, IntPtr p4);
internal delegate int _JniMarshal_PPJJL_I (IntPtr jnienv, IntPtr klass, long p0, long p1, IntPtr p2);
internal delegate void _JniMarshal_PPJJ_V (IntPtr jnienv, IntPtr klass, long p0, long p1);
internal delegate int _JniMarshal_PPJLIII_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2, int p3, int p4);
/// <summary>
/// Decode of JLILL_J: long p0, IntPtr p1, int p2, IntPtr p3, IntPtr p4, returning long.
/// </summary>
internal delegate long _JniMarshal_PPJLILL_J (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2, IntPtr p3, IntPtr p4);
internal delegate void _JniMarshal_PPJLIL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2, IntPtr p3);
internal delegate int _JniMarshal_PPJLIZ_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2, bool p3);
internal delegate int _JniMarshal_PPJLI_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2);
/// <summary>
/// For example, this one takes (IntPtr, IntPtr, long, IntPtr, int) and returns void. That shape
/// fits a Java method "(JLjava/lang/String;I)V" whatever the object type is.
/// </summary>
internal delegate void _JniMarshal_PPJLI_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, int p2);
/// <summary>
/// JLLI differs from JLI_V above only by one more L, so it is a separate type with one more IntPtr
/// before the trailing int.
/// </summary>
internal delegate void _JniMarshal_PPJLLI_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, int p3);
internal delegate long _JniMarshal_PPJLLLI_J (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, int p4);
internal delegate void _JniMarshal_PPJLLLI_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, int p4);
/// <summary>
/// Counting letters gives the parameter count: JLLLLLI has seven letters, so p0 to p6 follow jnienv
/// and klass, nine parameters in all.
/// </summary>
internal delegate void _JniMarshal_PPJLLLLLI_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4, IntPtr p5, int p6);
/// <summary>
/// This shape (long, six references, two bools, one reference) matches the onInviteAnswered and
/// onInviteIncoming descriptors.
/// </summary>
internal delegate void _JniMarshal_PPJLLLLLLZZL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4, IntPtr p5, IntPtr p6, bool p7, bool p8, IntPtr p9);
/// <summary>
/// Four L letters after the long produce IntPtr p1 to p4, each a raw object reference.
/// </summary>
internal delegate void _JniMarshal_PPJLLLL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4);
/// <summary>
/// This shape (long, three references, three bools, one reference) matches the onInviteUpdated
/// descriptor.
/// </summary>
internal delegate void _JniMarshal_PPJLLLZZZL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3, bool p4, bool p5, bool p6, IntPtr p7);
internal delegate int _JniMarshal_PPJLLL_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3);
internal delegate void _JniMarshal_PPJLLL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, IntPtr p3);
/// <summary>
/// Worked decode of JLLZIIII: long p0, IntPtr p1 and p2, bool p3, then ints p4 to p7, returning
/// int.
/// </summary>
internal delegate int _JniMarshal_PPJLLZIIII_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, bool p3, int p4, int p5, int p6, int p7);
internal delegate void _JniMarshal_PPJLLZZZL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, bool p3, bool p4, bool p5, IntPtr p6);
internal delegate void _JniMarshal_PPJLLZZ_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, IntPtr p2, bool p3, bool p4);
internal delegate int _JniMarshal_PPJLZZ_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1, bool p2, bool p3);
internal delegate int _JniMarshal_PPJL_I (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1);
internal delegate long _JniMarshal_PPJL_J (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1);
internal delegate void _JniMarshal_PPJL_V (IntPtr jnienv, IntPtr klass, long p0, IntPtr p1);
internal delegate int _JniMarshal_PPJZI_I (IntPtr jnienv, IntPtr klass, long p0, bool p1, int p2);
internal delegate void _JniMarshal_PPJZI_V (IntPtr jnienv, IntPtr klass, long p0, bool p1, int p2);
/// <summary>
/// Each Z becomes a C# bool. JZZZZ_I takes a long and four bools and returns an int.
/// </summary>
internal delegate int _JniMarshal_PPJZZZZ_I (IntPtr jnienv, IntPtr klass, long p0, bool p1, bool p2, bool p3, bool p4);
internal delegate int _JniMarshal_PPJZZ_I (IntPtr jnienv, IntPtr klass, long p0, bool p1, bool p2);
internal delegate int _JniMarshal_PPJZ_I (IntPtr jnienv, IntPtr klass, long p0, bool p1);
internal delegate int _JniMarshal_PPJ_I (IntPtr jnienv, IntPtr klass, long p0);
internal delegate void _JniMarshal_PPJ_V (IntPtr jnienv, IntPtr klass, long p0);
/// <summary>
/// LFLZ interleaves kinds: IntPtr p0, float p1, IntPtr p2, bool p3.
/// </summary>
internal delegate void _JniMarshal_PPLFLZ_V (IntPtr jnienv, IntPtr klass, IntPtr p0, float p1, IntPtr p2, bool p3);
internal delegate void _JniMarshal_PPLFL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, float p1, IntPtr p2);
internal delegate void _JniMarshal_PPLF_V (IntPtr jnienv, IntPtr klass, IntPtr p0, float p1);
internal delegate void _JniMarshal_PPLIIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4);
internal delegate void _JniMarshal_PPLIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3);
internal delegate int _JniMarshal_PPLIIZ_I (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, bool p3);
/// <summary>
/// The L after the underscore makes the return type IntPtr, so the method hands back an object
/// reference, not a managed object.
/// </summary>
internal delegate IntPtr _JniMarshal_PPLII_L (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2);
internal delegate void _JniMarshal_PPLIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, IntPtr p2);
internal delegate void _JniMarshal_PPLLIIIIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, int p2, int p3, int p4, int p5, int p6, int p7);
internal delegate void _JniMarshal_PPLLLIIII_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, int p3, int p4, int p5, int p6);
/// <summary>
/// Decode of LLLLLLILILI: six references p0 to p5, then int p6, IntPtr p7, int p8, IntPtr p9 and
/// int p10, thirteen parameters counting the two leading pointers.
/// </summary>
internal delegate int _JniMarshal_PPLLLLLLILILI_I (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4, IntPtr p5, int p6, IntPtr p7, int p8, IntPtr p9, int p10);
internal delegate void _JniMarshal_PPLLLLLLLIL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, IntPtr p3, IntPtr p4, IntPtr p5, IntPtr p6, int p7, IntPtr p8);
internal delegate void _JniMarshal_PPLLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, IntPtr p3);
internal delegate long _JniMarshal_PPLLLZLI_J (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, bool p3, IntPtr p4, int p5);
internal delegate void _JniMarshal_PPLLLZ_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2, bool p3);
internal delegate int _JniMarshal_PPLLL_I (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
internal delegate void _JniMarshal_PPLLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1, IntPtr p2);
internal delegate int _JniMarshal_PPLL_I (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate long _JniMarshal_PPLL_J (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
/// <summary>
/// Two reference arguments and a reference result: all three are plain IntPtr values with no type
/// checking.
/// </summary>
internal delegate IntPtr _JniMarshal_PPLL_L (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
internal delegate void _JniMarshal_PPLL_V (IntPtr jnienv, IntPtr klass, IntPtr p0, IntPtr p1);
/// <summary>
/// PPLZZ_J and PPLZ_J below differ only in the number of bool arguments, and this alone makes them
/// distinct types.
/// </summary>
internal delegate long _JniMarshal_PPLZZ_J (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1, bool p2);
internal delegate long _JniMarshal_PPLZ_J (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
internal delegate int _JniMarshal_PPL_I (IntPtr jnienv, IntPtr klass, IntPtr p0);
/// <summary>
/// IVideoSinkInvoker uses this one for onFrame: one object argument, no result.
/// </summary>
internal delegate void _JniMarshal_PPL_V (IntPtr jnienv, IntPtr klass, IntPtr p0);
/// <summary>
/// A Z in the first position makes p0 a bool, followed here by two ints.
/// </summary>
internal delegate int _JniMarshal_PPZII_I (IntPtr jnienv, IntPtr klass, bool p0, int p1, int p2);
internal delegate int _JniMarshal_PPZL_I (IntPtr jnienv, IntPtr klass, bool p0, IntPtr p1);
/// <summary>
/// Two bools then one reference, with no result.
/// </summary>
internal delegate void _JniMarshal_PPZZL_V (IntPtr jnienv, IntPtr klass, bool p0, bool p1, IntPtr p2);
internal delegate int _JniMarshal_PPZZ_I (IntPtr jnienv, IntPtr klass, bool p0, bool p1);
internal delegate void _JniMarshal_PPZZ_V (IntPtr jnienv, IntPtr klass, bool p0, bool p1);
internal delegate int _JniMarshal_PPZ_I (IntPtr jnienv, IntPtr klass, bool p0);
internal delegate void _JniMarshal_PPZ_V (IntPtr jnienv, IntPtr klass, bool p0);
/// <summary>
/// With nothing between PP and the underscore, only jnienv and klass are passed; the return letter
/// alone separates PP_I, PP_J, PP_L, PP_V and PP_Z.
/// </summary>
internal delegate int _JniMarshal_PP_I (IntPtr jnienv, IntPtr klass);
/// <summary>
/// IEglBaseContextInvoker uses this one for getNativeEglContext: no arguments, returns long.
/// </summary>
internal delegate long _JniMarshal_PP_J (IntPtr jnienv, IntPtr klass);
/// <summary>
/// A no-argument call returning an object reference as IntPtr.
/// </summary>
internal delegate IntPtr _JniMarshal_PP_L (IntPtr jnienv, IntPtr klass);
/// <summary>
/// IRefCountedInvoker uses this one for both release and retain.
/// </summary>
internal delegate void _JniMarshal_PP_V (IntPtr jnienv, IntPtr klass);
/// <summary>
/// Z after the underscore gives a bool result.
/// </summary>
internal delegate bool _JniMarshal_PP_Z (IntPtr jnienv, IntPtr klass);
/// <summary>
/// Declaration order has no effect in C#, so the shapes below, which come after the sorted run
/// above, work the same way. The types are declared outside any namespace, so each name must stay
/// unique among the assembly's global types. Decode: five ints, IntPtr p5, then ints p6 to p8.
/// </summary>
internal delegate int _JniMarshal_PPIIIIILIII_I (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, int p8);
internal delegate int _JniMarshal_PPIIIII_I (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3, int p4);
internal delegate int _JniMarshal_PPIIIIL_I (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3, IntPtr p4);
internal delegate int _JniMarshal_PPIIIIZ_I (IntPtr jnienv, IntPtr klass, int p0, int p1, int p2, int p3, bool p4);
/// <summary>
/// This is the 124 shape with one leading L added, so every later parameter shifts by one: IntPtr
/// p0, ints p1 to p5, IntPtr p6, ints p7 to p9.
/// </summary>
internal delegate int _JniMarshal_PPLIIIIILIII_I (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4, int p5, IntPtr p6, int p7, int p8, int p9);
internal delegate int _JniMarshal_PPLIIIII_I (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4, int p5);
/// <summary>
/// LIIIIL ends with a reference where LIIIIZ below ends with a bool; the last letter alone
/// separates the two.
/// </summary>
internal delegate int _JniMarshal_PPLIIIIL_I (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4, IntPtr p5);
internal delegate int _JniMarshal_PPLIIIIZ_I (IntPtr jnienv, IntPtr klass, IntPtr p0, int p1, int p2, int p3, int p4, bool p5);
internal delegate int _JniMarshal_PPLZ_I (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
/// <summary>
/// PPLZ_I and PPLZ_Z take the same arguments but return int and bool, so both are needed.
/// </summary>
internal delegate bool _JniMarshal_PPLZ_Z (IntPtr jnienv, IntPtr klass, IntPtr p0, bool p1);
internal delegate bool _JniMarshal_PPL_Z (IntPtr jnienv, IntPtr klass, IntPtr p0);
/// <summary>
/// One bool in and a bool result.
/// </summary>
internal delegate bool _JniMarshal_PPZ_Z (IntPtr jnienv, IntPtr klass, bool p0);
