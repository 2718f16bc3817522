using System;
using System.Collections.Generic;

namespace Melvinor.AudioProcessing.Core
{
	/// <summary>
	/// processes (filters/optimze/interpret/chain-plausibility-check/execute) an ActionChain
	/// </summary>
	/// <remarks>
	/// needs to do some DataHitman-Cleanup and/or
	/// DataVictim creation and management
	/// </remarks>
	public class ActionProcessor
	{
		#region trace IDs
		/// <summary>
		/// Prefix text for trace output from this processor.
		/// </summary>
		private class TraceCategory
		{
			public static string Text = "[GAPA.Core]";
		}
		#endregion
		
		/// <summary>
		/// Hitman reference - freed after every run
		/// </summary>
		public static System.IO.Utils.Hitman Hitman
		{
			get
			{
				return _hitman;
			}
		}
		/// <summary>
		/// Created once per process and shared by every Run call, so all runs clean up through this
		/// one instance.
		/// </summary>
		private static System.IO.Utils.Hitman _hitman = new System.IO.Utils.Hitman();

		#region (filter/optimize and cleanup?) DTC - DataTypeConvertion - Helper Class
		/// <summary>
		/// DataTypeConvertion helper
		/// </summary>
		class DataTypeConvertion
		{
			private System.Type en;
			private System.Type ex;
			public DataTypeConvertion(System.Type enterType, System.Type exitType)
			{
				this.en = enterType;
				this.ex = exitType;
			}
			// NOTE: this function is started from the LAST action !! -> next/prev are confusing
			public bool MatchOverlapp(IAction prev, IAction next)
			{
				// Types must be equal exactly, so subclasses never match; a null prev (first
				// action) never matches.
				return (prev != null) && ((next.GetType() == this.en) && (prev.GetType() == this.ex));
			}
		}
		/// <summary>
		/// DTC - short
		/// </summary>
		/// <remarks></remarks>
		class DTC_Short : DataTypeConvertion
		{
			/// <summary>
			/// Matches a ShortToByte action directly followed by a ByteToShort action, a round trip
			/// that cancels out.
			/// </summary>
			public DTC_Short()
				: base(typeof(Melvinor.AudioProcessing.Convert.ConvertActions.DataCastByteToShort),
				typeof(Melvinor.AudioProcessing.Convert.ConvertActions.DataCastShortToByte))
			{
			}
		}
		#endregion

		#region Optimize
		/// <summary>
		/// primitive optimizer for ActionChain(s)
		/// </summary>
		/// <param name="ac">ActionChain to optimize</param>
		/// <returns>optimized ActionChain</returns>
		/// <remarks>
		/// ** dont know if somebody still needs this **
		/// replaces Byte->Short and Short->Byte cases
		/// with instead necessary actions
		/// issues: skip bitfilters, some action chain checks etc
		/// </remarks>
		private static ActionChain Optimize(ActionChain ac)
		{
			#region Preparation: build DTC list
			// setup DTC list
			DataTypeConvertion[] optimizations =
			{
				new DTC_Short()
			};
			#endregion
			// build result action chain
			ActionChain nac = new ActionChain();
			IAction prevAc = null;
			bool skip;
			// loop enumerate the input chain
			foreach (IAction thisAc in ac)
			{
				// we skip onto future :)
				skip = false;
				// enumerate DTC table for any refactoring possibilities
				foreach (DataTypeConvertion dtc in optimizations)
				{
					// Example: [A, ShortToByte, ByteToShort, B] becomes [A, B]; the current action
					// is dropped and its already added predecessor is removed.
					if (dtc.MatchOverlapp(prevAc, thisAc))
					{
						// currently nothing will be added and everything will be skipped
						skip = true;
						break; // foreach: no more DTC checks needed
					}
				}
				// add the item to the result ActionChain if no optimization was found
				if (!skip)
				{
					nac.Add(thisAc);
				}
				else // item was found to be optimized --> remove predecessor
				{
					// prevAc still moves on to the dropped action below, so the next comparison
					// uses it.
					nac.Remove(prevAc);
				}
				// finish loop
				prevAc = thisAc;
			}
			return nac;
		}
		#endregion

		#region Validate ActionChain (Input/Output datatype matching)
		/// <summary>
		/// validate if inputs and outputs of two actions are matching together
		/// </summary>
		/// <param name="ac"></param>
		/// <remarks>
		/// specific data-validation must be performed INSIDE the action itself!
		/// </remarks>
		private static void Validate(ActionChain ac)
		{
			IAction prev = null;
			foreach (IAction next in ac)
			{
				// Only neighbouring pairs are compared, so an empty or single-action chain always
				// passes.
				if (prev != null)
				{
					// Checked before next.InputDataType is read, so a null entry reports a
					// validation failure rather than a NullReferenceException.
					if (next == null)
						throw CoreException.ActionChainValidationFailed;

					if (prev.OutputDataType != next.InputDataType)
						throw CoreException.BrokenActionChain;
				}
				prev = next;
			}
		}
		#endregion

		/// <summary>
		/// executes an action chain
		/// </summary>
		/// <param name="ac">action chain</param>
		/// <exception cref="CoreException">means a broken action chain - broken number action</exception>
		public static void Run(ActionChain ac)
		{
			// validation check -> middle actions (otherwise nobody would check it)
			Validate(ac);
			// optimize ActionChain
			ac = Optimize(ac);
			// validate optimized ActionChain (just in case sombody screws it up)
			Validate(ac);
			// loops (enumerates)
			IAction prev = null;
            // Clears anything left by an earlier run before this one creates new temp data.
            Hitman.EliminateAll();
			try
			{
				// iterate enumeration for execution
				foreach (IAction next in ac)
				{
					// The first action only supplies data; every later action receives its
					// predecessor's output.
					if (prev != null)
					{
						if (prev.OutputDataType != next.InputDataType)
							throw CoreException.BrokenActionChain;

						object data = null;
						try
						{
							data = prev.Data;
						}
                        catch (CoreException)
                        {
                            
                            // CoreExceptions, including subclasses such as FileFormatException,
                            // pass through unchanged so callers can still match them.
                            throw;
                        }
						catch (Exception ex)
						{
							// Any other failure becomes an InternalError that keeps the original
							// exception as its inner exception.
							throw CoreException.InternalError.MakeNewWithInner(ex);
						}
						if (data == null)
							throw CoreException.NullOutputFromAction;

						try
						{
							next.Data = data;
						}
                        catch (CoreException)
                        {
                            
                            throw;
                        }
                        catch (Exception ex)
						{
							throw CoreException.InternalError.MakeNewWithInner(ex);
						}
					}
					prev = next;
				}
			}
			finally
			{
				// cleanup works here (eliminate tempfiles)
				Hitman.EliminateAll();
			}
		}
	}
}
