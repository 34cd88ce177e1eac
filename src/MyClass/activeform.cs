/*
 * Creates forms and controls by class name through reflection, loading the assembly file
 * gxmain.exe and prefixing the name with "gxmain." (so "Editor" becomes "gxmain.Editor"). Public
 * overloads fix the file name and private ones do the loading.
 */
using System;
using System.Windows.Forms;
using System.Reflection;

namespace Browser.Net.MyClass
{
    public class ActiveForm
    {
        public ActiveForm()
        {
        }

        public WeifenLuo.WinFormsUI.DockContent returnForm(string  path)
        {
           return returnForm(path,"gxmain.exe");
        }
        public Control returnControl(string path)
        {
            return returnControl(path,"gxmain.exe");
        }
        // settings for the path and dll file
        private Control returnControl(string path, string dll)
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(dll);
            // GetType returns null for an unknown name, which makes CreateInstance throw; the type
            // also needs a public parameterless constructor.
            System.Type astype = assembly.GetType("gxmain." + path);
            object obj = Activator.CreateInstance(astype);
            return (Control)obj;
        }
        // settings for the path and dll file
        private WeifenLuo.WinFormsUI.DockContent returnForm(string path,string dll )
        {
            object obj;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(dll);
            System.Type astype = assembly.GetType("gxmain." +path );
            obj = Activator.CreateInstance(astype);
            // The cast throws InvalidCastException if the created type is not a DockContent.
            return (WeifenLuo.WinFormsUI.DockContent)obj;
        }

        public void GreatForm(  WeifenLuo.WinFormsUI.DockPanel dp, WeifenLuo.WinFormsUI.DockContent dc)
        {
            dc.Show(dp);
        }

    }
}
