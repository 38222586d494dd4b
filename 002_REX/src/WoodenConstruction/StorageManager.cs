/*
 * Writes family files that are embedded as manifest resources out to the temp folder and returns
 * the file path. A resource is found by a fixed namespace prefix plus the enum's description, and
 * the file written takes that description as its name.
 */
using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using REX.WoodenConstruction.Enums;
using System.Windows.Forms;
namespace REX.WoodenConstruction
{
  public class StorageManager
  {

    private Autodesk.Revit.ApplicationServices.Application _app ;
    private static string path = "REX.WoodenConstruction.Resources.Families.";

    public StorageManager(Autodesk.Revit.ApplicationServices.Application app)
    {
      _app = app;
      // The field is assigned before the check, but the exception prevents the instance from being
      // used.
      if (_app == null)
      {
        throw new ArgumentNullException();
      }
    }

    public string FamilyFile(FamilyEnum enumeration)
    {
      Stream familyStream = GetEmbeddedFile(EnumExtensions.Describe(enumeration));
      // GetTempFileName creates a uniquely named file; swapping its name for the description keeps
      // the temp folder. For example, C:\Temp\tmp1A2.tmp becomes C:\Temp\ followed by the
      // description.
      string path = Path.GetTempFileName();
      string fileName = Path.GetFileName(path);
      path = path.Replace(fileName, EnumExtensions.Describe(enumeration));

      // FileMode.Create overwrites a file left from an earlier extraction with the same name.
      using (FileStream fs = new FileStream(path, FileMode.Create))
      {
        try
        {
          Byte[] array = new byte[familyStream.Length];
          familyStream.Read(array, 0, (int)familyStream.Length);
          fs.Write(array, 0, array.Length);
          fs.Close();
        }
        catch (Exception ex)
        {
          // A write error is only shown in a message box, and the path is still returned.
          System.Windows.Forms.MessageBox.Show(ex.Message);
        }
        finally
        {
          fs.Close();
        }
      }
      return path;
    }

    public static System.IO.Stream GetEmbeddedFile(string familyName)
    {
      string s = "not loaded";
      try
      {
        System.Reflection.Assembly thisExe = typeof(StorageManager).Assembly;
        s = thisExe.FullName;

        // The lookup name is the prefix plus the family name, and it must match the resource name
        // exactly.
        System.IO.Stream file = thisExe.GetManifestResourceStream(path + familyName);

        if (file == null)
        {
          throw new Exception("Could not locate embedded resource '" + familyName
            + "' in assembly '" + s + "'");
        }

        return file;
      }
      catch (Exception ex)
      {
        // Every failure, including a missing resource, is rethrown as a plain Exception prefixed
        // with the assembly's full name, or with "not loaded" if it failed before that name was
        // read.
        throw new Exception(s + ": " + ex.Message);
      }
    }


  }
}
