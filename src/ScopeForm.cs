/*
 * Declares a delegate taking an int and two objects, returning a one-byte-marshaled bool.
 */
using System.Runtime.InteropServices;
[return: MarshalAs(UnmanagedType.U1)]
public delegate bool NotifyMethods(int A_0, object A_1, object A_2);
