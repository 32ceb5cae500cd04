/*
 * Loads an assembly from a file path and writes an indented UTF-8 XML description of its classes
 * to CustomInfoXML.xml. The constructor does all the work and Main only passes it the two
 * command-line arguments. Each class becomes an object element with its public properties listed
 * under attributes. An exception is printed to the console, and the writer is closed afterwards
 * either way.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Text;

namespace MyReflection
{
    public class TestReflectionAPI
    {

        public TestReflectionAPI(string strPath, string destPath)
        {
            // destPath is joined without a separator, so "out/" gives "out/CustomInfoXML.xml" but
            // "out" gives "outCustomInfoXML.xml".
            string strXMLPath = destPath + "CustomInfoXML.xml";
            XmlTextWriter writer = new XmlTextWriter(strXMLPath, System.Text.Encoding.UTF8);

            writer.Formatting = Formatting.Indented;
            Type[] myTypes;
            Assembly myAssembly;
            try
            {
                //根据文件名加载程序集
                myAssembly = Assembly.LoadFrom(strPath);
                //获得所有类型
                writer.WriteStartElement("assembly");
                string assemblyname = myAssembly.GetName().ToString().Substring(0, myAssembly.FullName.IndexOf(","));
                writer.WriteAttributeString("name", assemblyname);

                myTypes = myAssembly.GetTypes();
                foreach (Type myType in myTypes)
                {
                    // 判断当前类型是否是类
                    if (myType.IsClass)
                    {
                        writer.WriteStartElement("object");
                        writer.WriteAttributeString("name", myType.Name);
                        writer.WriteAttributeString("namespace", myType.Namespace);
                        // A class that derives directly from object still has a base type, so it
                        // gets parent="System.Object".
                        if (isSubclass(myType))
                        {
                            writer.WriteAttributeString("parent", myType.BaseType.ToString());
                        }

                        // The tables element is always written empty.
                        writer.WriteStartElement("tables");
                        writer.WriteEndElement();

                        writer.WriteStartElement("attributes");

                        // GetProperties() with no arguments returns public instance and static
                        // properties, including inherited ones, which declaringtype tells apart.
                        PropertyInfo[] myPropertyInfo = myType.GetProperties();
                        //输出当前类型所有属性的信息
                        foreach (PropertyInfo myPropInfo in myPropertyInfo)
                        {

                            writer.WriteStartElement("attribute");
                            writer.WriteAttributeString("name", myPropInfo.Name);
                            writer.WriteAttributeString("type", myPropInfo.PropertyType.ToString());
                            writer.WriteAttributeString("declaringtype", myPropInfo.DeclaringType.ToString());

                            String basetype = "";
                            Type pptype = myPropInfo.PropertyType;

                            // Primitive types get an empty basetype. Others climb to the last type
                            // below System.Object: DateTime climbs to System.ValueType, while
                            // string stays System.String.
                            if (!pptype.IsPrimitive)
                            {
                                while (pptype.BaseType != null && pptype.BaseType.ToString() != "System.Object")
                                {
                                    pptype = pptype.BaseType;
                                }
                                basetype = pptype.ToString();
                            }
                            writer.WriteAttributeString("basetype", basetype);
                            writer.WriteEndElement();
                        }
                        // Closes attributes, then object, in that order.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

            myTypes = null;
            myAssembly = null;

            writer.Close();
        }

        //判断是否是子类
        public bool isSubclass(Type typ)
        {
            // Returns true whenever BaseType is non-null.
            Type temp = null;
            //获得基类型
            temp = typ.BaseType;
            if (temp != null)
                return true;
            else
                return false;
        }

        public static void Main(string[] args)
        {
            // Needs at least two arguments; with fewer, indexing args throws before any file is
            // created.
            new TestReflectionAPI(args[0], args[1]);
        }
    }
}
