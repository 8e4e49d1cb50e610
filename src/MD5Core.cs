/// <summary>
/// MD5 of a string's UTF-8 bytes as 32 lowercase hexadecimal characters, computed by MD5Wrapper.
/// </summary>
public static class MD5Core
{
    public static string GetHashString(string input)
    {
        return MD5Wrapper.Md5Sum(input);
    }
}
