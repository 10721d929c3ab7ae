/*
 * Clears, prunes, copies and measures directory trees, spreading each level's files and
 * subdirectories over Parallel.ForEach under a caller's CancellationToken. DeleteContent runs
 * DeleteFiles on the folder's own files and then DeleteSubDirectoriesContent, which clears and
 * removes each child folder, so the starting folder survives. DeleteEmptySubDirectories removes
 * only children that end up empty. Short overloads fill in defaults and hand off to a widest
 * overload, and an optional UTC cutoff limits work to entries created strictly before it. Per-item
 * failures are swallowed, so a locked file stays and keeps its folder alive, and results report
 * only whether the parallel loop finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Spark.Utils.Exceptions;
using Spark.Utils.Win32;

namespace Spark.Utils.Extensions
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// A directory that does not exist counts as empty, so callers can return before
        /// enumerating anything. Otherwise shlwapi.PathIsDirectoryEmpty is asked about the full
        /// path. DirectoryInfo.Exists reflects cached state, so a folder removed after the object
        /// was first queried may still be seen as existing until Refresh.
        /// </summary>
        public static bool IsEmpty(this DirectoryInfo directoryInfo)
        {
            return directoryInfo.Exists == false || shlwapi.PathIsDirectoryEmpty(directoryInfo.FullName);
        }

        /// <summary>
        /// Deletes in a single call and turns any exception into a result with IsCompleted false.
        /// Such exceptions include a missing folder, a non-empty folder with recursive false, or
        /// denied access.
        /// </summary>
        public static DirectoryOperationResult DeleteDirectory(this DirectoryInfo directoryInfo, bool recursive, CancellationToken token)
        {
            var result = new DirectoryOperationResult();
            try
            {
                directoryInfo.Delete(recursive);
                result.IsCompleted = true;
                return result;
            }
            catch (Exception)
            {
                result.IsCompleted = false;
                return result;
            }
        }
        
        /// <summary>
        /// Returns false for a null or empty path, or when building the DirectoryInfo throws (for
        /// example on invalid path characters). Otherwise it defers to the DirectoryInfo overload.
        /// </summary>
        public static bool RecursiveDelete(this string baseDir)
        {
            if (string.IsNullOrEmpty(baseDir))
            {
                return false;
            }

            try
            {
                return RecursiveDelete(new DirectoryInfo(baseDir));
            }
            catch (Exception)
            {
                return false;
            }            
        }

        /// <summary>
        /// Depth-first removal: every child directory is emptied and removed before this folder's
        /// files are deleted and the folder itself goes. If a child fails, content is left behind,
        /// so the final baseDir.Delete throws on the non-empty folder and this call also returns
        /// false.
        /// </summary>
        public static bool RecursiveDelete(DirectoryInfo baseDir)
        {
            if (baseDir.Exists == false)
            {
                return false;
            }

            try
            {
                foreach (var childDir in baseDir.EnumerateDirectories())
                {
                    // A junction or symbolic link is removed as a link only, so the folder it
                    // points to is left untouched.
                    if ((childDir.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                    {
                        childDir.Delete();
                        continue;
                    }
                    RecursiveDelete(childDir);
                }
                foreach (var file in baseDir.GetFiles())
                {
                    // The read-only flag is cleared first because FileInfo.Delete throws on
                    // read-only files.
                    file.IsReadOnly = false;
                    file.Delete();
                }
                // This non-recursive Delete succeeds only because the two loops above have already
                // emptied the folder.
                baseDir.Delete();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #region Directory delete routines

        /// <summary>
        /// Defaults to every child ('*') and to one level only.
        /// </summary>
        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, CancellationToken token)
        {
            return DeleteEmptySubDirectories(directoryInfo, "*", false, token);
        }

        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, string searchPattern, CancellationToken token)
        {
            return DeleteEmptySubDirectories(directoryInfo, searchPattern, false, token);
        }

        /// <summary>
        /// Visits the matching children in parallel. With recursive set, each child's own empty
        /// descendants are pruned first, so the child can become empty and be removed in the same
        /// pass. Example: root/A/B with B empty. Recursive deletes B inside A's call, then finds A
        /// empty and deletes it. Non-recursive leaves both, because A still holds B. The root
        /// itself is never deleted.
        /// </summary>
        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, CancellationToken token)
        {
            // An empty or missing root has nothing to prune, so the default-constructed result is
            // returned without enumerating.
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            // EnumerateDirectories is lazy, so directories are still being discovered while the
            // loop body is already deleting their siblings.
            var dirInfos = directoryInfo.EnumerateDirectories(searchPattern);
            var options = new ParallelOptions
            {
                CancellationToken = token
            };
            // A cancelled token makes Parallel.ForEach throw OperationCanceledException rather
            // than return, so cancellation reaches the caller as an exception. A normal run yields
            // IsCompleted true.
            return new DirectoryOperationResult(Parallel.ForEach(dirInfos, options, dirInfo =>
            {
                // Any exception for one child is swallowed by the catch below, so a locked or
                // vanished folder just stays on disk and the loop carries on with the others.
                try
                {
                    DirectoryOperationResult deleteResult;
                    // A junction or symbolic link is not descended into, so the folders it
                    // points to are left untouched.
                    if (recursive && (dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                    {
                        deleteResult = dirInfo.DeleteEmptySubDirectories(searchPattern, recursive, token);
                    }
                    else
                    {
                        deleteResult = new DirectoryOperationResult();
                    }

                    // A child whose own pruning loop did not finish is left alone rather than
                    // checked for emptiness.
                    if (deleteResult.IsCompleted == false)
                    {
                        return;
                    }

                    if (IsEmpty(dirInfo))
                    {
                        // DirectoryInfo.Delete without arguments only removes an empty folder. If
                        // a file appeared after the IsEmpty check, the throw is swallowed and the
                        // folder stays.
                        dirInfo.Delete();
                    }
                }
                catch (Exception) { }

            }).IsCompleted);
        }

        /// <summary>
        /// Defaults to every child and one level, filtered by creation time.
        /// </summary>
        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteEmptySubDirectories(directoryInfo, "*", false, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, bool recursive, CancellationToken token)
        {
            return DeleteEmptySubDirectories(directoryInfo, "*", recursive, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, string searchPattern, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteEmptySubDirectories(directoryInfo, searchPattern, false, creationTimeUtcOlderThan, token);
        }

        /// <summary>
        /// Prunes like the pattern-only overload, but only children created strictly before
        /// creationTimeUtcOlderThan are visited, and the filter is applied again at every depth
        /// when recursive. Example: with a cutoff of one day ago, a folder created two days ago is
        /// considered. A folder created an hour ago is skipped together with everything inside it,
        /// however old its contents are.
        /// </summary>
        public static DirectoryOperationResult DeleteEmptySubDirectories(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            directoryInfo.Refresh();
            // DateTime comparison ignores Kind, so a cutoff given in local time shifts the
            // boundary by the UTC offset.
            var dirInfos = directoryInfo.EnumerateDirectories(searchPattern).Where(di => di.CreationTimeUtc < creationTimeUtcOlderThan);
            var options = new ParallelOptions
            {
                CancellationToken = token
            };
            return new DirectoryOperationResult(Parallel.ForEach(dirInfos, options, dirInfo =>
            {
                try
                {
                    DirectoryOperationResult deleteResult;
                    // A junction or symbolic link is not descended into, so the folders it
                    // points to are left untouched.
                    if (recursive && (dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                    {
                        deleteResult = dirInfo.DeleteEmptySubDirectories(searchPattern, recursive, creationTimeUtcOlderThan, token);
                    }
                    else
                    {
                        deleteResult = new DirectoryOperationResult();
                    }

                    if (deleteResult.IsCompleted == false)
                    {
                        return;
                    }

                    if (IsEmpty(dirInfo))
                    {
                        dirInfo.Delete();
                    }
                }
                catch (Exception) { }

            }).IsCompleted);
        }
        #endregion Directory delete routines

        #region Directory Content delete routines

        /// <summary>
        /// Clears everything below the folder but keeps the folder itself. Top-level files are
        /// deleted in parallel first, then each subdirectory is cleared by this same method and
        /// removed once empty. If the file loop does not finish, the call returns before any
        /// subdirectory is touched.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var fileInfos = directoryInfo.EnumerateFiles();
            var dirInfos = directoryInfo.EnumerateDirectories();
            var options = new ParallelOptions
            {
                CancellationToken = token,
            };
            if (Parallel.ForEach(fileInfos, options, fileInfo =>
            {
                try
                {
                    
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }

                }
                catch (Exception) { }

            }).IsCompleted == false)
            {
                return new DirectoryOperationResult(false);
            }

            return new DirectoryOperationResult( Parallel.ForEach(dirInfos, options, dirInfo =>
                {
                    try
                    {
                        // A junction or symbolic link is removed as a link only, so the folder it
                        // points to is left untouched.
                        if ((dirInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                        {
                            dirInfo.Delete();
                            return;
                        }

                        // The recursion clears the child completely before the emptiness check
                        // below. Any file it could not delete keeps the child from being removed.
                        var deleteResult = dirInfo.DeleteContent(token);

                        if (deleteResult.IsCompleted == false)
                        {
                            return;
                        }

                        if (IsEmpty(dirInfo))
                        {
                            dirInfo.Delete();
                        }
                    }
                    catch (Exception) { }

                }).IsCompleted);
        }

        /// <summary>
        /// Top-level files are all deleted through DeleteFiles' default '*.*'. The pattern only
        /// decides which subdirectories DeleteSubDirectoriesContent handles, and each matching one
        /// is then cleared entirely and removed.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo, string searchPattern,
                                                             CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(searchPattern, token);
        }

        /// <summary>
        /// With recursive set, the pattern is applied again at every level below instead of
        /// clearing matching children wholesale (see DeleteSubDirectoriesContent).
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo, string searchPattern,
                                                             bool recursive, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(searchPattern, recursive, token);
        }

        /// <summary>
        /// Removes top-level files created strictly before the cutoff, then clears and removes
        /// subdirectories created before it. Once a subdirectory qualifies, all of its content goes
        /// regardless of the age of the files inside.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo,
                                                             DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(creationTimeUtcOlderThan, token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(creationTimeUtcOlderThan, token);
        }

        /// <summary>
        /// With recursive set, all files inside a qualifying subdirectory are deleted. The method
        /// then descends only into grandchildren that are also older than the cutoff.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo,
                                                             DateTime creationTimeUtcOlderThan, bool recursive,
                                                             CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(creationTimeUtcOlderThan, token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(creationTimeUtcOlderThan, recursive, token);
        }

        /// <summary>
        /// Top-level files are filtered by creation time only ('*.*'). Subdirectories must match
        /// both the pattern and the cutoff.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo, string searchPattern,
                                                             DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(creationTimeUtcOlderThan, token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(searchPattern, creationTimeUtcOlderThan, token);
        }

        /// <summary>
        /// Combines the pattern, depth and cutoff rules of the overloads above, and is the one they
        /// all lead to for dated pruning with a pattern.
        /// </summary>
        public static DirectoryOperationResult DeleteContent(this DirectoryInfo directoryInfo, string searchPattern,
                                                             bool recursive, DateTime creationTimeUtcOlderThan,
                                                             CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var result = directoryInfo.DeleteFiles(creationTimeUtcOlderThan, token);
            if (result.IsCompleted == false)
            {
                return result;
            }

            return directoryInfo.DeleteSubDirectoriesContent(searchPattern, recursive, creationTimeUtcOlderThan, token);
        }

        #endregion Directory Content delete routines

        #region SubDirectory Content delete routines

        /// <summary>
        /// Clears and removes the folder's child directories while leaving the folder's own files
        /// in place.
        /// </summary>
        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, CancellationToken token)
        {
            return DeleteSubDirectoriesContent(directoryInfo, "*", false, token);
        }

        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, string searchPattern, CancellationToken token)
        {
            return DeleteSubDirectoriesContent(directoryInfo, searchPattern, false, token);
        }

        /// <summary>
        /// Clears each matching child and removes it once empty. Non-recursive clears a child
        /// wholesale through DeleteContent. Recursive deletes the child's files, then applies the
        /// pattern again to the child's subfolders. Example with pattern "tmp*": non-recursive
        /// empties tmp1 completely. Recursive deletes tmp1's files but inside it only clears
        /// folders whose names start with tmp, so tmp1/keep survives and tmp1 is not deleted.
        /// </summary>
        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var dirInfos = directoryInfo.EnumerateDirectories(searchPattern);
            var options = new ParallelOptions
            {
                CancellationToken = token
            };

            return new DirectoryOperationResult(Parallel.ForEach(dirInfos, options, dirInfo =>
            {
                try
                {
                    // A junction or symbolic link is removed as a link only, so the folder it
                    // points to is left untouched.
                    if ((dirInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                    {
                        dirInfo.Delete();
                        return;
                    }

                    DirectoryOperationResult deleteResult;
                    if (recursive)
                    {
                        var result = dirInfo.DeleteFiles(token);
                        deleteResult = dirInfo.DeleteSubDirectoriesContent(searchPattern, recursive, token);
                    }
                    else
                    {
                        deleteResult = dirInfo.DeleteContent(token);
                    }

                    if (deleteResult.IsCompleted == false)
                    {
                        return;
                    }

                    // A child is deleted only when nothing is left in it. Anything a failed or
                    // filtered step left behind keeps it on disk.
                    if (IsEmpty(dirInfo))
                    {
                        dirInfo.Delete();
                    }
                }
                catch (Exception) { }

            }).IsCompleted);
        }

        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteSubDirectoriesContent(directoryInfo, "*", false, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, bool recursive, CancellationToken token)
        {
            return DeleteSubDirectoriesContent(directoryInfo, "*", recursive, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, string searchPattern, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteSubDirectoriesContent(directoryInfo, searchPattern, false, creationTimeUtcOlderThan, token);
        }

        /// <summary>
        /// Only children created strictly before the cutoff are visited. The deletions inside them
        /// (DeleteFiles and DeleteContent without a date) ignore file ages, so the cutoff selects
        /// directories, not files. Recursive mode descends only into grandchildren that also match
        /// both the pattern and the cutoff.
        /// </summary>
        public static DirectoryOperationResult DeleteSubDirectoriesContent(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            directoryInfo.Refresh();
            var dirInfos = directoryInfo.EnumerateDirectories(searchPattern).Where(di => di.CreationTimeUtc < creationTimeUtcOlderThan);
            var options = new ParallelOptions
            {
                CancellationToken = token
            };

            return new DirectoryOperationResult(Parallel.ForEach(dirInfos, options, dirInfo =>
            {
                try
                {
                    // A junction or symbolic link is removed as a link only, so the folder it
                    // points to is left untouched.
                    if ((dirInfo.Attributes & FileAttributes.ReparsePoint) == FileAttributes.ReparsePoint)
                    {
                        dirInfo.Delete();
                        return;
                    }

                    DirectoryOperationResult deleteResult;
                    if (recursive)
                    {
                        var result = dirInfo.DeleteFiles(token);
                        deleteResult = dirInfo.DeleteSubDirectoriesContent(searchPattern, recursive, creationTimeUtcOlderThan, token);
                    }
                    else
                    {
                        deleteResult = dirInfo.DeleteContent(token);
                    }

                    if (deleteResult.IsCompleted == false)
                    {
                        return;
                    }

                    if (IsEmpty(dirInfo))
                    {
                        dirInfo.Delete();
                    }
                }
                catch (Exception) { }

            }).IsCompleted);
        }
        #endregion SubDirectory Content delete routines

        #region Files deleting

        /// <summary>
        /// '*.*' matches every file, and only the top directory is searched.
        /// </summary>
        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, CancellationToken token)
        {
            return DeleteFiles(directoryInfo, "*.*", false, token);
        }

        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, string searchPattern, CancellationToken token)
        {
            return DeleteFiles(directoryInfo, searchPattern, false, token);
        }

        /// <summary>
        /// Deletes matching files in parallel. With recursive set, EnumerateFilesOutsideLinks
        /// extends this to files in every nested folder, while the folders themselves remain.
        /// Individual failures are swallowed, so IsCompleted true does not mean every file is gone.
        /// </summary>
        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            var fileInfos = recursive ? EnumerateFilesOutsideLinks(directoryInfo, searchPattern) : directoryInfo.EnumerateFiles(searchPattern);
            var options = new ParallelOptions
            {
                CancellationToken = token,
            };

            var parallelResult = Parallel.ForEach(fileInfos, options, fileInfo =>
            {
                try
                {
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                }
                catch (Exception) { }
                
            });
            return new DirectoryOperationResult(parallelResult.IsCompleted);
        }

        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteFiles(directoryInfo, "*.*", false, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, DateTime creationTimeUtcOlderThan, bool recursive, CancellationToken token)
        {
            return DeleteFiles(directoryInfo, "*.*", recursive, creationTimeUtcOlderThan, token);
        }

        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, string searchPattern, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            return DeleteFiles(directoryInfo, searchPattern, false, creationTimeUtcOlderThan, token);
        }

        /// <summary>
        /// Works like the pattern overload, restricted to files whose CreationTimeUtc is strictly
        /// earlier than the cutoff. Example: a cutoff of DateTime.UtcNow.AddDays(-30) removes files
        /// created more than 30 days ago and keeps newer ones.
        /// </summary>
        public static DirectoryOperationResult DeleteFiles(this DirectoryInfo directoryInfo, string searchPattern, bool recursive, DateTime creationTimeUtcOlderThan, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            directoryInfo.Refresh();
            var fileInfos = (recursive ? EnumerateFilesOutsideLinks(directoryInfo, searchPattern) : directoryInfo.EnumerateFiles(searchPattern))
                .Where(fi => fi.CreationTimeUtc < creationTimeUtcOlderThan);
            var options = new ParallelOptions
            {
                CancellationToken = token,
            };

            var parallelResult = Parallel.ForEach(fileInfos, options, fileInfo =>
            {
                try
                {
                    if (fileInfo.Exists)
                    {
                        fileInfo.Delete();
                    }
                }
                catch (Exception) { }

            });
            return new DirectoryOperationResult(parallelResult.IsCompleted);
        }

        /// <summary>
        /// Matching files in the folder and every nested folder, like SearchOption.AllDirectories,
        /// except that junctions and symbolic links are not descended into, so files of the
        /// folders they point to are left out.
        /// </summary>
        private static IEnumerable<FileInfo> EnumerateFilesOutsideLinks(DirectoryInfo directoryInfo, string searchPattern)
        {
            return directoryInfo.EnumerateFiles(searchPattern).Concat(directoryInfo.EnumerateDirectories()
                .Where(dirInfo => (dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                .SelectMany(dirInfo => EnumerateFilesOutsideLinks(dirInfo, searchPattern)));
        }

        #endregion Files deleting

        /// <summary>
        /// Queries the volume holding the directory through GetDiskFreeSpaceEx, which accepts any
        /// directory on the volume, not only its root. The first value is the space available to
        /// the calling user, which can be smaller than the total free bytes when quotas apply.
        /// </summary>
        public static DirectoryFreeSpace GetFreeSpace(this DirectoryInfo directoryInfo)
        {
            ulong freeBytesAvail; 
            ulong totalNumberOfBytes;
            ulong totalNumberOfFreeBytes; 

            if (kernel32.GetDiskFreeSpaceEx(directoryInfo.FullName,
                out  freeBytesAvail,
                out  totalNumberOfBytes,
                out  totalNumberOfFreeBytes) == false)
            {
                // On failure, the call throws with the GetLastError code instead of returning
                // partial figures.
                throw new Win32Exception((int)kernel32.GetLastError());
            }

            return new DirectoryFreeSpace(freeBytesAvail, totalNumberOfBytes, totalNumberOfFreeBytes);
        }

        /// <summary>
        /// Sums file lengths in this folder and, by default, in every nested folder, adding in
        /// parallel. Interlocked.Add is needed because all loop bodies update the same local size.
        /// Example: files of 100 and 250 bytes plus a subfolder holding a 50-byte file give 400. An
        /// unreadable folder makes Parallel.ForEach throw an AggregateException, and there is no
        /// token to stop it.
        /// </summary>
        public static long GetTotalSize(this DirectoryInfo directoryInfo, bool recursive = true)
        {
            long size = 0;
            Parallel.ForEach(directoryInfo.EnumerateFiles(), fileInfo => Interlocked.Add(ref size, fileInfo.Length));
            if (recursive)
            {
                Parallel.ForEach(directoryInfo.EnumerateDirectories(), dirInfo =>
                    {
                        // Reparse points such as junctions and symbolic links are skipped. This
                        // way a link to another place is not counted, and a link back up the tree
                        // cannot recurse forever.
                        if ((dirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint)
                        {
                            // The nested call uses the default recursive value of true, matching
                            // this branch.
                            Interlocked.Add(ref size, GetTotalSize(dirInfo));
                        }
                    });
            }

            return size;
        }

        /// <summary>
        /// Copies the top-level files into destinationDirectory, creating it if needed. When
        /// recursive, each subdirectory is copied by this same method into a folder of the same
        /// name below the destination. Copy failures, including an existing target when overwrite
        /// is false, are swallowed per file. An empty or missing source returns a default result
        /// without creating the destination.
        /// </summary>
        public static DirectoryOperationResult CopyTo(this DirectoryInfo directoryInfo, string destinationDirectory, bool recursive, bool overwrite, CancellationToken token)
        {
            if (IsEmpty(directoryInfo))
            {
                return new DirectoryOperationResult();
            }

            if (Directory.Exists(destinationDirectory) == false)
            {
                Directory.CreateDirectory(destinationDirectory);
            }

            // GetFiles takes the list up front, so files added while copying are not picked up.
            var fileInfos = directoryInfo.GetFiles();
            var options = new ParallelOptions
            {
                CancellationToken = token
            };
            var finalResult = Parallel.ForEach(fileInfos, options, fileInfo =>
            {
                try
                {
                    fileInfo.CopyTo(Path.Combine(destinationDirectory, fileInfo.Name), overwrite);
                }
                catch (Exception) { }
            });
            // Subdirectories are not started if the file loop did not finish.
            if (finalResult.IsCompleted == false)
            {
                return new DirectoryOperationResult(false);
            }

            if (recursive)
            {
                DirectoryOperationResult result;
                var dirInfos = directoryInfo.GetDirectories();
                finalResult = Parallel.ForEach(dirInfos, options, dirInfo =>
                {
                    try
                    {
                        result = dirInfo.CopyTo(Path.Combine(destinationDirectory, dirInfo.Name), recursive, overwrite, token);
                        if (result.IsCompleted == false)
                        {
                            return;
                        }
                    }
                    catch (Exception) { }
                });
            }
            // With recursive set, this reflects the subdirectory loop; otherwise it reflects the
            // file loop.
            return new DirectoryOperationResult(finalResult.IsCompleted);
        }
    }
}
