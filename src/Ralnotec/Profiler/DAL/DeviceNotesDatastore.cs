/*
 * Keeps the device notes in an open list and hands out copies sorted by DisplaySequence, either as
 * note objects or as their text alone; GetNotesTextInSequence builds on GetNotesInSequence.
 */
using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
    public class DeviceNotesDatastore
    {
        public List<DeviceNote> DeviceNotes;

        public DeviceNotesDatastore()
        {
            DeviceNotes = new List<DeviceNote>();
        }

        public List<DeviceNote> GetNotesInSequence()
        {
            // Sorting a copy leaves DeviceNotes in its stored order for other callers.
            var notes = new List<DeviceNote>(DeviceNotes);
            // Ascending by DisplaySequence; List.Sort is unstable, so notes with equal sequence
            // numbers may come out in any order.
            notes.Sort(
                (x, y) =>
                x.DisplaySequence < y.DisplaySequence
                    ? -1
                    : x.DisplaySequence == y.DisplaySequence ? 0 : 1);

            return notes;
        }

        public List<string> GetNotesTextInSequence()
        {
            List<DeviceNote> deviceNotesInSequence = GetNotesInSequence();
            List<string> noteList = new List<string>();
            foreach (DeviceNote note in deviceNotesInSequence)
            {
                noteList.Add(note.Note);
            }

            return noteList;
        }
    }
}
