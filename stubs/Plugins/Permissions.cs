// Stand-in for Plugin.Permissions: keeps the phone's answers for the run; the phone stand-in
// supplies the prompt (Ask). A permission never asked reads as Denied, as on Android.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Phone
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }
}

namespace Plugin.Permissions
{
    public class Permissions
    {
        readonly Dictionary<Permission, PermissionStatus> answers = new Dictionary<Permission, PermissionStatus>();

        /// <summary>Shows the prompt for a permission and gives the user's answer.</summary>
        public Func<Permission, Task<PermissionStatus>> Ask { get; set; }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (answers)
                return Task.FromResult(answers.TryGetValue(permission, out var status) ? status : PermissionStatus.Denied);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                var status = await CheckPermissionStatusAsync(permission);
                if (status != PermissionStatus.Granted && Ask != null)
                {
                    status = await Ask(permission);
                    lock (answers)
                        answers[permission] = status;
                }
                results[permission] = status;
            }
            return results;
        }
    }

    public static class CrossPermissions
    {
        public static Permissions Current { get; set; } = new Permissions();
    }
}
