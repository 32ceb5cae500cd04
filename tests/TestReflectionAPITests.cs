/*
 * Checks the XML report that TestReflectionAPI.Main writes when given an assembly path and an
 * output folder. The first test points Main at this test assembly, so the sample types above are
 * the input. It then loads CustomInfoXML.xml from the folder and checks which types and properties
 * are listed, with AssertAttribute reading one property entry. The second test passes a plain text
 * file and checks both the console message and the report that is still written.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace MyReflection.Tests
{
    // The types below are the input: the test assembly describes itself.
    public interface IShape
    {
    }

    public struct Point
    {
    }

    public class Shape : IShape
    {
        public int Sides { get; set; }
        public string Label { get; set; }
        private int Hidden { get; set; }
    }

    public class Circle : Shape
    {
        public Point Centre { get; set; }
        public ArgumentException Error { get; set; }
        public static int Count { get; set; }
    }

    public class TestReflectionAPITests
    {
        [Fact]
        public void MainWritesClassesAndPublicProperties()
        {
            // Each test gets its own temp folder, and the trailing separator lets the report path
            // be built by appending the file name, as the Load below does.
            string folder = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
            TestReflectionAPI.Main(new[] { typeof(Shape).Assembly.Location, folder });

            XmlDocument doc = new XmlDocument();
            doc.Load(folder + "CustomInfoXML.xml");
            Assert.Equal(typeof(Shape).Assembly.GetName().Name, doc.DocumentElement.GetAttribute("name"));
            // Interfaces and structs are expected to be left out of the report.
            Assert.Null(doc.SelectSingleNode("/assembly/object[@name='IShape' or @name='Point']"));

            XmlElement shape = (XmlElement)doc.SelectSingleNode("/assembly/object[@name='Shape']");
            Assert.Equal("MyReflection.Tests", shape.GetAttribute("namespace"));
            Assert.Equal("System.Object", shape.GetAttribute("parent"));
            Assert.False(shape.SelectSingleNode("tables").HasChildNodes);
            // Shape's private Hidden property is expected to be excluded, leaving only Sides and
            // Label.
            Assert.Equal(2, shape.SelectNodes("attributes/attribute").Count);

            // Circle lists its own three properties, the static one included, and the two it inherits.
            XmlElement circle = (XmlElement)doc.SelectSingleNode("/assembly/object[@name='Circle']");
            Assert.Equal("MyReflection.Tests.Shape", circle.GetAttribute("parent"));
            Assert.Equal(5, circle.SelectNodes("attributes/attribute").Count);
            AssertAttribute(circle, "Centre", "MyReflection.Tests.Point", "MyReflection.Tests.Circle", "System.ValueType");
            AssertAttribute(circle, "Error", "System.ArgumentException", "MyReflection.Tests.Circle", "System.Exception");
            AssertAttribute(circle, "Count", "System.Int32", "MyReflection.Tests.Circle", "");
            AssertAttribute(circle, "Sides", "System.Int32", "MyReflection.Tests.Shape", "");
            AssertAttribute(circle, "Label", "System.String", "MyReflection.Tests.Shape", "System.String");
        }

        [Fact]
        public void MainPrintsTheErrorForAFileThatIsNoAssembly()
        {
            string folder = Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;
            File.WriteAllText(folder + "plain.txt", "not an assembly");
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is captured so the printed exception name can be checked; the finally
            // restores the real writer even if Main throws.
            Console.SetOut(output);
            try
            {
                TestReflectionAPI.Main(new[] { folder + "plain.txt", folder });
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("BadImageFormatException", output.ToString());
            // ReadAllText throws if the file is missing, so the report must exist while holding no
            // assembly element or name.
            Assert.DoesNotContain("assembly", File.ReadAllText(folder + "CustomInfoXML.xml"));
        }

        private static void AssertAttribute(XmlElement obj, string name, string type, string declaringType, string baseType)
        {
            // The property name is spliced into the XPath as a quoted literal. If no entry
            // matches, the cast yields null and the next line fails.
            XmlElement attribute = (XmlElement)obj.SelectSingleNode("attributes/attribute[@name='" + name + "']");
            Assert.Equal(type, attribute.GetAttribute("type"));
            Assert.Equal(declaringType, attribute.GetAttribute("declaringtype"));
            Assert.Equal(baseType, attribute.GetAttribute("basetype"));
        }
    }
}
