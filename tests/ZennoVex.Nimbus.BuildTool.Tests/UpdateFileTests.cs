/*
 * Drives the UpdateFile task, which rewrites files in place using a regular expression, over temp
 * files. It checks that the IgnoreCase, Multiline and Singleline flags, the ReplacementCount limit
 * and the Encoding name apply to every listed file, and that a missing file fails the task.
 */
using System.IO;
using System.Text;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    public class UpdateFileTests
    {
        /// <summary>
        /// Each path is wrapped in a TaskItem, the way MSBuild would pass the Files item list.
        /// </summary>
        private static UpdateFile NewTask(TestBuildEngine engine, string regex, string replacement, params string[] files)
        {
            var items = new ITaskItem[files.Length];
            for (int i = 0; i < files.Length; i++)
            {
                items[i] = new TaskItem(files[i]);
            }
            return new UpdateFile { BuildEngine = engine, Files = items, Regex = regex, ReplacementText = replacement };
        }

        [Fact]
        public void ReplacesInEveryFileWithTheFlagsCountAndEncoding()
        {
            string dir = TestBuildEngine.NewFolder();
            string first = Path.Combine(dir, "a.h"), second = Path.Combine(dir, "b.rc");
            File.WriteAllText(first, "TODO one\ntodo two\nToDo three\n", Encoding.Unicode);
            File.WriteAllText(second, "x\ntodo four\n", Encoding.Unicode);
            var engine = new TestBuildEngine();
            UpdateFile task = NewTask(engine, "^todo", "DONE", first, second);
            task.IgnoreCase = true;
            task.Multiline = true;
            task.ReplacementCount = 2;
            // "utf-16" names the same encoding as Encoding.Unicode, which is used to write and
            // read both files.
            task.Encoding = "utf-16";

            Assert.True(task.Execute(), engine.AllErrors);

            Assert.Equal("DONE one\nDONE two\nToDo three\n", File.ReadAllText(first, Encoding.Unicode));
            Assert.Equal("x\nDONE four\n", File.ReadAllText(second, Encoding.Unicode));
        }

        [Fact]
        public void ZeroCountReplacesAllAndSinglelineSpansLines()
        {
            string file = Path.Combine(TestBuildEngine.NewFolder(), "c.txt");
            File.WriteAllText(file, "/* a\nb */ x x");
            var engine = new TestBuildEngine();
            UpdateFile task = NewTask(engine, @"/\*.*\*/|x", "-", file);
            task.Singleline = true;
            task.ReplacementCount = 0;

            Assert.True(task.Execute(), engine.AllErrors);

            Assert.Equal("- - -", File.ReadAllText(file));
        }

        [Fact]
        public void MissingFileFailsWithItsError()
        {
            var engine = new TestBuildEngine();
            string missing = Path.Combine(TestBuildEngine.NewFolder(), "missing.txt");

            Assert.False(NewTask(engine, "a", "b", missing).Execute());

            Assert.Contains("missing.txt", engine.AllErrors);
        }
    }
}
