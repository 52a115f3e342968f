/*
 * The result of a user info lookup: found successfully, or not found.
 */
namespace LicenseServer
    {
    public enum UserInfoResult { Success, NotFound }
    }
