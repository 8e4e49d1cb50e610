/// <summary>
/// Delegates returning T from zero to four arguments; the return type comes first among the type
/// parameters.
/// </summary>
public delegate T RequestCallback<T>();
public delegate T RequestCallback<T, U>(U arg1);
public delegate T RequestCallback<T, U, V>(U arg1, V arg2);
public delegate T RequestCallback<T, U, V, X>(U arg1, V arg2, X arg3);
public delegate T RequestCallback<T, U, V, X, Y>(U arg1, V arg2, X arg3, Y arg4);
