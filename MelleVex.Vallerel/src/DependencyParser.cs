/*
 * Collects the files that make up one piece of content so they can be zipped together, with one
 * method per content type. Meshes defer to the render engine, and skies add a saved manifest to
 * the given list. Shaders have their #include directives inlined, and the result is written to a
 * temp folder with a default ShaderManifest beside it. Plugins gather the blueprint's source and
 * dependency files that exist next to it, plus a temp copy of the blueprint. Widgets are just
 * their own file, and each method returns full paths that ContentPackager hands to the compressor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelleVex.Common.IO;
using MelleVex.Vallerel;
using MelleVex.Data.Plugin;
using MelleVex.Plugin.Common;
using SlimDX;
using MTV3D65;
using MelleVex.Common;

namespace MelleVex.Vallerel
{
    public class DependencyParser
    {
        private IRenderEngine _RenderEngine;

        public DependencyParser(IRenderEngine renderEngine)
        {
            _RenderEngine = renderEngine;
        }

        public List<string> ParseMesh(string path, MelleVex.Data.Manifest.MeshManifest manifest)
        {
            //Performs the task of parsing mesh data for content dependencies (textures) as well as the generation of the manifest file.
            return _RenderEngine.GetModelTextures(path, manifest);
        }

        /// <summary>
        /// Returns the same list it was given, with the manifest path appended. If creating the
        /// folder or saving throws, the error is swallowed and the list comes back without a
        /// manifest.
        /// </summary>
        public List<string> ParseSky(List<string> files, MelleVex.Data.Manifest.SkyManifest manifest)
        {
            try
            {
                string tmpFilePath = MelleVex.Data.Util.GetTempPath();
                Directory.CreateDirectory(tmpFilePath);
                tmpFilePath += "\\manifest.xml";

                MelleVex.Common.IO.File.Save<MelleVex.Data.Manifest.SkyManifest>(manifest, tmpFilePath, false, false);
                files.Add(tmpFilePath);
            }
            catch (Exception)
            {
            }

            return files;
        }

        /// <summary>
        /// The path must contain a backslash: its folder is where includes are resolved and its
        /// file name is reused for the temp copy. For C:\fx\water.fx, includes are looked up under
        /// C:\fx and the expanded shader is written as water.fx in the temp folder.
        /// </summary>
        public List<string> ParseShader(string sourcePath)
        {
            string shader = System.IO.File.ReadAllText(sourcePath);

            // For a path without a backslash LastIndexOf gives -1, and Remove(-1) then throws
            // ArgumentOutOfRangeException.
            string shaderLocation = sourcePath.Remove(sourcePath.LastIndexOf("\\"));
            shader = _ParseShader(shader, shaderLocation);

            string filePath = MelleVex.Data.Util.GetTempPath();
            Directory.CreateDirectory(filePath);
            // Substring keeps the leading backslash, so this joins the temp folder and the file
            // name with one separator.
            string fileName = filePath + sourcePath.Substring(sourcePath.LastIndexOf("\\"));

            System.IO.File.WriteAllText(fileName, shader);
           
            List<string> pathsToPackage = new List<string>();
            pathsToPackage.Add(fileName);

            List<string> textures = _ParseTextures(shader, sourcePath);
            // A null result adds nothing to the list.
            if (textures != null)
            {
                pathsToPackage.AddRange(textures);
            }

            //Package manifest
            MelleVex.Data.Manifest.ShaderManifest manifest = new MelleVex.Data.Manifest.ShaderManifest();

            try
            {
                // The manifest sits next to the expanded shader in the same temp folder; a failed
                // save is ignored and the list is returned without it.
                filePath += "\\manifest.xml";
                MelleVex.Common.IO.File.Save<MelleVex.Data.Manifest.ShaderManifest>(manifest, filePath, false, false);
                pathsToPackage.Add(filePath);
            }
            catch (Exception)
            {
            }
            return pathsToPackage;
        }

        private List<string> _ParseTextures(string shader, string sourcePath)
        {
            List<string> paths = null;

            for (int i = shader.IndexOf("filename"); i != -1; i = shader.IndexOf("filename", i + 1))
            {
            }

            return paths;
        }

        /// <summary>
        /// Each round searches for #include starting at findIndex. When a directive is replaced,
        /// the search restarts at the same index, so includes inside the inserted text are expanded
        /// as well. When nothing changes because the file was not found, findIndex moves one past
        /// the directive's start so it is not matched again. Every include resolves against the
        /// top-level shader's folder, not the folder of the file that contains it.
        /// </summary>
        private string _ParseShader(string shader, string shaderPath)
        {
            int findIndex = 0;
            while (findIndex != -1)
            {
                findIndex = shader.IndexOf("#include", findIndex);
                if (findIndex != -1)
                {
                    string parsed = _ParseInclude(shaderPath, shader, findIndex);
                    if (parsed == shader)
                    {
                        findIndex++;
                    }
                    shader = parsed;
                }
            }
            return shader;
        }

        /// <summary>
        /// The directive's path is cleaned by dropping the keyword, outer blanks, angle brackets
        /// and quotes, and by collapsing doubled backslashes. For example, #include
        /// &lt;common\\light.fxh&gt; becomes common\light.fxh, looked up as
        /// baseLocation\common\light.fxh. If that file is missing the shader comes back unchanged,
        /// which _ParseShader uses to skip the directive.
        /// </summary>
        private string _ParseInclude(string baseLocation, string shader, int includeStartIndex)
        {
            // Only CRLF ends the directive; failing that, the text up to the end of the shader is
            // taken.
            int includeEndIndex = shader.IndexOf("\r\n", includeStartIndex);
            if (includeEndIndex == -1)
            {
                includeEndIndex = shader.Length;
            }
            string include = shader.Substring(includeStartIndex, includeEndIndex - includeStartIndex);

            string includePath = include.Replace("#include", string.Empty);
            includePath = includePath.Trim();

            //trim < or > if they exist
            includePath = includePath.Replace("<", string.Empty);
            includePath = includePath.Replace(">", string.Empty);

            includePath = includePath.Replace("\\\\", "\\");
            includePath = includePath.Replace("\"", string.Empty);

            string fullPath = baseLocation + "\\" + includePath;

            if (System.IO.File.Exists(fullPath))
            {
                string includeContents = System.IO.File.ReadAllText(fullPath);
                // String.Replace swaps every identical directive at once, so a file included twice
                // with the same text is inlined at both places.
                shader = shader.Replace(include, includeContents);
            }

            return shader;
        }

        /// <summary>
        /// Centre of the bounding box, found by adding half of each extent to the min corner. For
        /// min (-2,0,1) and max (4,2,7) the half sizes are (3,1,3) and the centre is (1,1,4).
        /// </summary>
        private Vector3 _GetCentreOffset(TVMesh mesh)
        {
            // get the mesh's position
            TV_3DVECTOR meshPos = mesh.GetPosition();

            // get the bounding box between min corner [x1,y1,z1] and max corner [x2,y2,z2]
            Vector3 meshDims = new Vector3();
            TV_3DVECTOR minCorner = new TV_3DVECTOR();
            TV_3DVECTOR maxCorner = new TV_3DVECTOR();
            mesh.GetBoundingBox(ref minCorner, ref maxCorner, true);

            // calculate WIDTH / 2, HEIGHT / 2 and LENGTH / 2 of the mesh
            meshDims.X = (maxCorner.x - minCorner.x) / 2f;
            meshDims.Y = (maxCorner.y - minCorner.y) / 2f;
            meshDims.Z = (maxCorner.z - minCorner.z) / 2f;

            // offset the min corner by the half dimensions to find the CENTER
            return new Vector3(minCorner.x + meshDims.X, minCorner.y + meshDims.Y, minCorner.z + meshDims.Z);
        }

        /// <summary>
        /// Full extents of the bounding box: min (-2,0,1) and max (4,2,7) give (6,2,6).
        /// </summary>
        private Vector3 _GetDimensions(TVMesh mesh)
        {
            Vector3 meshDims = new Vector3();
            TV_3DVECTOR minCorner = new TV_3DVECTOR();
            TV_3DVECTOR maxCorner = new TV_3DVECTOR();
            mesh.GetBoundingBox(ref minCorner, ref maxCorner, true);

            // calculate WIDTH, HEIGHT and LENGTH of the mesh
            meshDims.X = maxCorner.x - minCorner.x;
            meshDims.Y = maxCorner.y - minCorner.y;
            meshDims.Z = maxCorner.z - minCorner.z;

            return meshDims;
        }

        private Vector3 _GetCentreOffset(TVActor actor)
        {
            // get the mesh's position
            TV_3DVECTOR meshPos = actor.GetPosition();

            // get the bounding box between min corner [x1,y1,z1] and max corner [x2,y2,z2]
            Vector3 meshDims = new Vector3();
            TV_3DVECTOR minCorner = new TV_3DVECTOR();
            TV_3DVECTOR maxCorner = new TV_3DVECTOR();
            actor.GetBoundingBox(ref minCorner, ref maxCorner, true);

            // calculate WIDTH, HEIGHT and LENGTH of the mesh
            meshDims.X = maxCorner.x - minCorner.x;
            meshDims.Y = maxCorner.y - minCorner.y;
            meshDims.Z = maxCorner.z - minCorner.z;

            return new Vector3(minCorner.x + meshDims.X, minCorner.y + meshDims.Y, minCorner.z + meshDims.Z);
        }

        /// <summary>
        /// Same extents as the mesh overload, taken from the actor's bounding box.
        /// </summary>
        private Vector3 _GetDimensions(TVActor actor)
        {
            Vector3 meshDims = new Vector3();
            TV_3DVECTOR minCorner = new TV_3DVECTOR();
            TV_3DVECTOR maxCorner = new TV_3DVECTOR();
            actor.GetBoundingBox(ref minCorner, ref maxCorner, true);

            // calculate WIDTH, HEIGHT and LENGTH of the mesh
            meshDims.X = maxCorner.x - minCorner.x;
            meshDims.Y = maxCorner.y - minCorner.y;
            meshDims.Z = maxCorner.z - minCorner.z;

            return meshDims;
        }

        /// <summary>
        /// Paths in the blueprint are taken relative to the blueprint's folder, and a source or
        /// dependency whose file is missing is left out without error. The blueprint itself goes in
        /// last, as a copy named blueprint.xml in a temp folder.
        /// </summary>
        public List<string> ParsePlugin(string blueprintPath)
        {
            List<string> files = new List<string>();

            string blueprintBase = new FileInfo(blueprintPath).Directory.FullName;

            PluginReader reader = new PluginReader();
            Blueprint blueprint = reader.Read(blueprintPath);

            if (System.IO.File.Exists(blueprintBase + "\\" + blueprint.Source))
            {
                files.Add(blueprintBase + "\\" + blueprint.Source);
            }

            foreach (Dependency dependency in blueprint.Dependencies)
            {
                if (System.IO.File.Exists(blueprintBase + "\\" + dependency.Source))
                {
                    files.Add(blueprintBase + "\\" + dependency.Source);
                }
            }

            string blueprintTempPath = MelleVex.Data.Util.GetTempPath();
            Directory.CreateDirectory(blueprintTempPath);

            string newSource = blueprintTempPath + "\\blueprint.xml";
            // File.Copy without overwrite throws IOException if blueprint.xml already exists in
            // that folder.
            System.IO.File.Copy(blueprintPath, newSource);
            files.Add(newSource);
           

            return files;
        }

        /// <summary>
        /// A widget needs no other files, so the list holds only its own path.
        /// </summary>
        public List<string> ParseWidget(string widgetPath)
        {
            return new List<string >{widgetPath};
        }
    }
}
