/*
 * Reads a DataSet from the xmlcontrol folder under the current directory; writes go to an
 * xmlcontrol folder three levels above it.
 */
using System;
using System.Data;

namespace Browser.Net
{
   public class myXml
    {
        public myXml()
        {
        }
         public DataSet returnDataSet(string path)
        {
             DataSet ds=new DataSet();
            ds.ReadXml( Environment.CurrentDirectory+@"\xmlcontrol\"+path);
            return ds;
        }
        public void writeDataSet(string path,DataSet ds)
        {
            ds.WriteXml(  Environment.CurrentDirectory + @"\..\..\..\xmlcontrol\"+path);
        }
    }
}
