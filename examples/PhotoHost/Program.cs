/*
 * Runs the photo drivers from the command line, making the calls a host program makes on each
 * driver's PhotoClass. The first argument picks the action. list creates and disposes every driver
 * in turn, and codes prints two Canon enums. A driver key followed by settings or photo creates
 * that one driver, calls it through dynamic and disposes it on return. The exit code is 0 on
 * success, 1 when no photo comes back and 2 after printing the usage line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PhotoHost
{
    /// <summary>
    /// Does the host program's part and no more: it makes the calls that the host makes on a
    /// driver's PhotoClass. Settings files are read and written in the current directory.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// These are factories, not instances, so a driver is only constructed when asked for.
        /// IDisposable is all the static type promises, so each instance can sit in a using, and
        /// the driver's own methods are reached through dynamic.
        /// </summary>
        static readonly Dictionary<string, Func<IDisposable>> Drivers = new Dictionary<string, Func<IDisposable>>
        {
            { "canonpr", () => new CanonPRLib.PhotoClass() },
            { "intellect", () => new IntellectPhotoLib.PhotoClass() },
            { "wia", () => new WIALibrary.PhotoClass() },
        };

        /// <summary>
        /// COM components and Windows Forms dialogs need the main thread to be in a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "list")
            {
                foreach (KeyValuePair<string, Func<IDisposable>> driver in Drivers)
                    using (dynamic photo = driver.Value())
                        Console.WriteLine("{0}\t{1}\tнастройки: {2}", driver.Key, photo.GetDriverName(), photo.IsHaveSettings() ? "есть" : "нет");
                return 0;
            }
            if (args.Length == 1 && args[0] == "codes")
            {
                PrintCodes(typeof(CanonCdLib.TvSettingsEnum));
                PrintCodes(typeof(CanonCdLib.WBSettingsEnum));
                return 0;
            }
            if (args.Length >= 2 && Drivers.ContainsKey(args[0]))
            {
                // Any subcommand or argument count not matched below leaves the using, which
                // disposes the driver, and then reaches the usage line.
                using (dynamic photo = Drivers[args[0]]())
                {
                    if (args[1] == "settings" && args.Length == 2)
                    {
                        photo.OpenSettings(null);
                        return 0;
                    }
                    if (args[1] == "photo" && args.Length == 3)
                    {
                        byte[] picture = photo.GetPhoto(null);
                        if (picture == null)
                        {
                            Console.WriteLine("Снимок не получен");
                            return 1;
                        }
                        File.WriteAllBytes(args[2], picture);
                        Console.WriteLine("Снимок сохранён: {0} ({1} байт)", args[2], picture.Length);
                        return 0;
                    }
                }
            }
            // With the three keys, each driver slot reads canonpr|intellect|wia.
            Console.WriteLine("PhotoHost list | PhotoHost codes | PhotoHost <{0}> settings | PhotoHost <{0}> photo FILE", string.Join("|", Drivers.Keys));
            return 2;
        }

        /// <summary>
        /// Prints each member's code, name and display name, read from its UserName attribute.
        /// </summary>
        static void PrintCodes(Type codes)
        {
            Console.WriteLine(codes.Name);
            // An enum's public static fields are exactly its members, so the hidden value__
            // instance field is skipped.
            foreach (FieldInfo field in codes.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                CanonPRLib.UserNameAttribute name = (CanonPRLib.UserNameAttribute)Attribute.GetCustomAttribute(field, typeof(CanonPRLib.UserNameAttribute));
                Console.WriteLine("{0,6}\t{1}\t{2}", Convert.ToInt32(field.GetValue(null)), field.Name, name.Name);
            }
        }
    }
}
