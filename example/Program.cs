using System;
using ToolsBag.Serializa;
using ToolsBag.Tool;

namespace ToolsBag.Example
{
    public class Person
    {
        public String Name { get; set; }
        public Int32 Age { get; set; }
        public String Email { get; set; }
    }

    public static class Program
    {
        /// <summary>
        /// Without arguments: a Person to JSON and back. With SRC ARCHIVE OUT: packs SRC into
        /// ARCHIVE, then unpacks ARCHIVE into OUT.
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length == 3)
            {
                Console.WriteLine(ZIP_7zClass.GetInstance().CompressDirectory(args[0], args[1], ZIP_7zClass.Format_7Z));
                Console.WriteLine(ZIP_7zClass.GetInstance().DeCompress(args[1], args[2], 1));
                return;
            }

            string json = SerializerHelper.SerializerObject(new Person { Name = "Li Lei", Age = 30 });
            Console.WriteLine(json);

            Person person = SerializerHelper.DeserializeObject<Person>(json);
            Console.WriteLine("Name={0} Age={1} Email={2}", person.Name, person.Age, person.Email ?? "(null)");
        }
    }
}
