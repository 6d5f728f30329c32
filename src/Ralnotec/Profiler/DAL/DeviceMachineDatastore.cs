/*
 * Holds a list of machines and derives the distinct folder names they use, so several machines in
 * one folder yield that folder once.
 */
using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
    public class DeviceMachineDatastore
    {
        public List<DeviceMachine> Machines;

        public DeviceMachineDatastore()
        {
            Machines = new List<DeviceMachine>();
        }

        /// <summary>
        /// Get a List of all the folders for the machine data
        /// </summary>
        /// <returns></returns>
        public List<string> GetFolders()
        {
            var folderList = new List<string>();
            foreach (var machine in Machines)
            {
                // Keeps the order in which folders are first seen; the linear Contains makes this
                // quadratic, and a null FolderName is listed once.
                if (!folderList.Contains(machine.FolderName))
                {
                    folderList.Add(machine.FolderName);
                }
            }
            return folderList;
        }
    }
}
