/*
 * The outcomes of a login attempt: success, or one of several specific failures.
 */
namespace LicenseServer
{
    public enum LoginResult { Success, WrongInfo, Expired, NoLicense, NotActivated, Error }
}
