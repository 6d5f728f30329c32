/*
 * Keeps device users in an open list and returns copies ordered by DisplaySequence, as user
 * objects or as their names; GetDeviceUserNamesInSequence reuses GetDeviceUsersInSequence for the
 * ordering.
 */
using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
    public class DeviceUserNamesDatastore
    {
        public List<DeviceUser> DeviceUserNames;

        public DeviceUserNamesDatastore()
        {
            DeviceUserNames = new List<DeviceUser>();
        }
        
        public List<DeviceUser> GetDeviceUsersInSequence()
        {
            // Copying first leaves DeviceUserNames untouched by the sort.
            var users = new List<DeviceUser>(DeviceUserNames);
            // Ascending by DisplaySequence, e.g. sequences 3, 1, 2 come back as 1, 2, 3; equal
            // values have no guaranteed relative order.
            users.Sort((x, y) =>
                       x.DisplaySequence < y.DisplaySequence
                           ? -1
                           : x.DisplaySequence == y.DisplaySequence ? 0 : 1);

            return users;
        }

        public List<string> GetDeviceUserNamesInSequence()
        {
            List<DeviceUser> deviceUsersInSequence = GetDeviceUsersInSequence();
            List<string> userList = new List<string>();
            foreach (DeviceUser user in deviceUsersInSequence)
            {
                userList.Add(user.Name);
            }

            return userList;
        }

    }
}
