/*
 * Turns an item and its source files into upload-ready bytes. The type of the item's first asset
 * picks which DependencyParser method gathers the files. Archive types are zipped into a temporary
 * file, and any other type is read as it is. Pack stamps the item with dates, target device and
 * size, records its bytes and local path in a dictionary keyed by the item, and strips authors
 * without names. Bytes and LocalPath read that dictionary afterwards, so they work only for items
 * this instance has packed, and Dispose deletes the temporary archives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MelleVex.Data;
using MelleVex.Data.Manifest;
using MelleVex.Common;
using MelleVex.Common.IO;

namespace MelleVex.Vallerel {
	public class ContentPackager {
		private DependencyParser _DependencyParser;
		/// <summary>
		/// Paths of archives written by Pack; only these are deleted by Dispose, never the caller's
		/// own source files.
		/// </summary>
		private List<string> _TemporaryFiles;

		private Dictionary<global::Vallerel.Item, PackageData> _PackageData;
		public ContentPackager(MelleVex.Common.IRenderEngine renderEngine) {
			_DependencyParser = new DependencyParser(renderEngine);
			_TemporaryFiles = new List<string>();
			_PackageData = new Dictionary<global::Vallerel.Item, PackageData>();
		}

		/// <summary>
		/// Needs at least one asset and at least one source file, since Assets[0] and
		/// sourceFiles[0] are read without checks. For a mesh the archive list holds the textures
		/// from the render engine, then meshMapDependencies if given, then the mesh itself, then a
		/// manifest.xml saved in a temp folder.
		/// </summary>
		public global::Vallerel.Item Pack(global::Vallerel.Item itemToPack, MelleVex.Data.Manifest.ManifestBase manifest, List<string> sourceFiles, List<string> meshMapDependencies) {
			List<string> pathsToPackage = new List<string>();
			bool isArchive = false;

			if (global::Vallerel.VallerelUtil.ParseType(itemToPack.Assets[0].Type) == global::Vallerel.ItemType.MESH) {
				pathsToPackage = _DependencyParser.ParseMesh(sourceFiles[0], manifest as MeshManifest);
				if (meshMapDependencies != null) {
					pathsToPackage.AddRange(meshMapDependencies);
				}
				pathsToPackage.Add(sourceFiles[0]);

				string manifestTmpPath = Util.GetTempPath();
				Directory.CreateDirectory(manifestTmpPath);
				string manifestPath = manifestTmpPath + "\\manifest.xml";

				MelleVex.Common.IO.File.Save<MeshManifest>(manifest as MeshManifest, manifestPath, false, false);
				pathsToPackage.Add(manifestPath);
				isArchive = true;
			} else if (global::Vallerel.VallerelUtil.ParseType(itemToPack.Assets[0].Type) == global::Vallerel.ItemType.SKY) {
				// ParseSky appends the manifest path to the caller's sourceFiles list itself and
				// returns that same list.
				pathsToPackage = _DependencyParser.ParseSky(sourceFiles, manifest as SkyManifest);
				isArchive = true;
			} else if (global::Vallerel.VallerelUtil.ParseType(itemToPack.Assets[0].Type) == global::Vallerel.ItemType.SHADER) {
				pathsToPackage = _DependencyParser.ParseShader(sourceFiles[0]);
				isArchive = true;
			} else if (global::Vallerel.VallerelUtil.ParseType(itemToPack.Assets[0].Type) == global::Vallerel.ItemType.PLUGIN) {
				pathsToPackage = _DependencyParser.ParsePlugin(sourceFiles[0]);
				isArchive = true;
			} else if (global::Vallerel.VallerelUtil.ParseType(itemToPack.Assets[0].Type) == global::Vallerel.ItemType.WIDGET) {
				pathsToPackage = _DependencyParser.ParseWidget(sourceFiles[0]);
				isArchive = true;
			} else {
				// Any other type is sent as the single source file, without compression.
				pathsToPackage.Add(sourceFiles[0]);
			}

			byte[] bytes = null;

			string path = null;

			if (isArchive) {
				// GetTempFileName creates an empty file, which WriteAllBytes then overwrites with
				// the archive.
				path = Path.GetTempFileName();
				bytes = SharpZipLib.CompressFiles(pathsToPackage);
				System.IO.File.WriteAllBytes(path, bytes);
				_TemporaryFiles.Add(path);
			} else {
				bytes = System.IO.File.ReadAllBytes(sourceFiles[0]);
				// The raw file's own path is what LocalPath reports, and it is not added to
				// _TemporaryFiles, so Dispose leaves it alone.
				path = sourceFiles[0];
			}


			global::Vallerel.Item modifiedItem = itemToPack;
			modifiedItem.Created = DateTime.Now;
			modifiedItem.Modified = DateTime.Now;

			modifiedItem.Assets[0].TargetDevice = "PC";
			// Size is the packed length: the zip size for archives, the plain file size otherwise.
			modifiedItem.Assets[0].Size = bytes.Length;
			modifiedItem.Assets[0].Created = DateTime.Now;
			modifiedItem.Assets[0].Modified = DateTime.Now;

			PackageData pd = new PackageData();
			pd.Bytes = bytes;
			pd.Path = path;

			// Dictionary.Add throws ArgumentException if an equal item is already recorded, so one
			// instance cannot pack the same item twice.
			_PackageData.Add(modifiedItem, pd);

            // Authors with empty names are collected first because a list cannot be changed while
            // enumerated.
            List<KeyValuePair<global::Vallerel.Asset, global::Vallerel.Author>> authorsToRemove = new List<KeyValuePair<global::Vallerel.Asset, global::Vallerel.Author>>();
            // Every asset is scanned, not only Assets[0], and null names count as empty.
            foreach (global::Vallerel.Asset a in modifiedItem.Assets) {
                foreach (global::Vallerel.Author author in a.Authors) {
                    if (string.IsNullOrEmpty(author.Name)) {
                        authorsToRemove.Add(new KeyValuePair<global::Vallerel.Asset, global::Vallerel.Author>(a, author));
                    }
                }
            }

            foreach (KeyValuePair<global::Vallerel.Asset, global::Vallerel.Author> pair in authorsToRemove) {
                pair.Key.Authors.Remove(pair.Value);
            }
			return modifiedItem;
		}

		/// <summary>
		/// After this runs, LocalPath results for archive items point at deleted files.
		/// </summary>
		public void Dispose() {
			foreach (string file in _TemporaryFiles) {
				System.IO.File.Delete(file);
			}
		}

		public byte[] Bytes(global::Vallerel.Item item) {
			// Throws KeyNotFoundException for an item that was not passed through Pack on this
			// instance.
			return _PackageData[item].Bytes;
		}

		public string LocalPath(global::Vallerel.Item item) {
			return _PackageData[item].Path;
		}

		private class PackageData {
			public string Path { get; set; }
			public byte[] Bytes { get; set; }
		}
	}
}
