// Stand-in for the device's permissions plugin (PelvoRio.Permissions): every permission is granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelvoRio.Permissions.Abstractions;

namespace PelvoRio.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Location
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}

namespace PelvoRio.Permissions
{
    public class PermissionsImplementation
    {
        /// <summary>
        /// The device is never asked: every check and every request answers Granted.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.Distinct().ToDictionary(permission => permission, permission => PermissionStatus.Granted));
        }

        /// <summary>
        /// There is no settings app to open: returns false.
        /// </summary>
        public bool OpenAppSettings()
        {
            return false;
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }
}
