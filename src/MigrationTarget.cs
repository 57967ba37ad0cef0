/// <summary>
/// Protects and unprotects strings kept in the migrated settings, such as server passwords.
/// </summary>
public interface MigrationTarget
{
    string Protect(string valueToEncrypt);

    string Unprotect(string valueToDecrypt);

    string UnprotectOrNull(string valueToDecrypt);
}
