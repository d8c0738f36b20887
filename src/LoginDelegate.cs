/// <summary>
/// Answer of a Google Play request that only succeeds or fails: sign-in, saving and loading.
/// </summary>
public delegate void LoginDelegate(bool success);
