/*
 * Expands a method's ordered step list into a flat step graph, replaying each looping step's range
 * back to its goTo step LoopNumber times, and uses that graph to total the run time and to rebuild
 * four chart series (virtual, real, overshoot and lid). GetDuration and UpdateCharts each reset
 * the shared working fields and call BuildSteps while holding the UpdateLock's lock, which the
 * four NotifyLists are also built with. The start mount and lid temperatures should be set before
 * UpdateCharts, since they seed the first point of each series. The static GetDuration repeats the
 * same expansion with a stack and no instance state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MECore.Chart;
using MECore.Steps;
using Step = MECore.Steps.Step;
using System.Collections;
using MECore.Utility;

namespace MECore.Methods
{
	internal class StepList
	{
		/// <summary>
		/// Shared with every series list created in the constructor; rebuilds run under its Lock.
		/// </summary>
		private readonly UpdateLock _updateLock = new UpdateLock();

		public UpdateLock UpdateLock => _updateLock;

		private readonly StepWrapper _stepWrapper;
		/// <summary>
		/// Caps the summed StepCount of the expanded graph and also sizes the graph array.
		/// </summary>
		private readonly int _MAX_STEPS;
		private double _startTemp;
		private byte _startLidTemp;

		private NotifyList<ChartPoint> pointsVirtual;
		private NotifyList<ChartPoint> pointsReal;
		private NotifyList<ChartPoint> pointsOvershootReal;
		private NotifyList<ChartPoint> pointsLid;
		/// <summary>
		/// Fixed order virtual, real, overshoot, lid; GetStepChartPoints returns this array, so
		/// callers find each series by these indices.
		/// </summary>
		private NotifyList<ChartPoint>[] points;

		#region private class

		/// <summary>
		/// One 1-based inclusive range of steps to expand; root is true only for the whole list,
		/// the one range whose last step may still start a loop.
		/// </summary>
		private struct Bounds
		{
			public int start;
			public int stop;
			public bool root;

			public Bounds(int start, int stop, bool root)
			{
				this.start = start;
				this.stop = stop;
				this.root = root;
			}
		}

		#endregion

		#region public method

		public NotifyList<ChartPoint>[] GetStepChartPoints() { return points; }

		#endregion

		public StepList(StepWrapper stepWrapper, int maxSteps)
		{
			_stepWrapper = stepWrapper;
			_MAX_STEPS = maxSteps;

			pointsVirtual = new NotifyList<ChartPoint>(_updateLock);
			pointsReal = new NotifyList<ChartPoint>(_updateLock);
			pointsOvershootReal = new NotifyList<ChartPoint>(_updateLock);
			pointsLid = new NotifyList<ChartPoint>(_updateLock);

			points = new NotifyList<ChartPoint>[] { pointsVirtual, pointsReal, pointsOvershootReal, pointsLid };
		}

		/// <summary>
		/// Update the mount temperature of the steps.
		/// </summary>
		/// <param name="temperature"></param>
		internal void ChangeStartMountTemperature(double temperature) { _startTemp = temperature; }

		/// <summary>
		/// Update the lid temperature of the steps.
		/// </summary>
		/// <param name="temperature"></param>
		internal void ChangeStartLidTemperature(byte temperature) { _startLidTemp = temperature; }

		/// <summary>
		/// Convert the successive list of steps into the flat step graph, repeating the looping steps
		/// as often as their loop number says.
		/// </summary>
		/// <param name="_steps"></param>
		/// <param name="start"></param>
		/// <param name="stop"></param>
		/// <param name="root"></param>
		private void BuildSteps(List<Step> _steps, int start, int stop, bool root)
		{
			// make all the steps by parsing the steps list, and follow the goTo
			for (int i = start; i <= stop; i++)
			{
				// Ranges are 1-based, hence i - 1. Example: steps 1,2,3 where step 3 goes to 2
				// with LoopNumber 2 give the graph 1,2,3,2,3,2,3 and _stepCounter 7, so LoopNumber
				// counts repeats after the first pass.
				_stepCounter++;
				_realStepCounter += _steps[i - 1].StepCount();

				// The limit applies to the summed StepCount of entries, not the entry count; the
				// partial graph is dropped before throwing.
				if (_realStepCounter > _MAX_STEPS)
				{
					// reset the step graph
					_stepGraph = null;
					throw new StepGraphMaxStepsException("Step count greater than " + _MAX_STEPS + ".");
				}

				// put the step in the graph
				_stepGraph[_stepCounter - 1] = _steps[i - 1];

				// if the step include a GoTo
				int goTo = _steps[i - 1].GetLoopingStepNumber();
				// A loop may only point back to the current step or an earlier one; a forward
				// target would make the replayed range start after its end.
				if (goTo > i)
				{
					_stepGraph = null;
					throw new InvalidOperationException("GoTo jump forward.");
				}

				// In a replayed range the last step is the loop's own step, so re-entering its
				// loop here would recurse without end; loops nested inside the range still expand.
				if (!root && i == stop)
					continue;

				if (goTo != 0)
				{
					// loop
					for (int loopCounter = 0; loopCounter < _steps[i - 1].LoopNumber; loopCounter++)
					{
						// recursive call
						BuildSteps(_steps, goTo, i, false);
					}
				}
			}
		}

		/// <summary>
		/// Returns zero for a null or empty list; otherwise sums every graph entry's duration, so a
		/// looped step counts once per repetition. Exceeding the step limit throws out of the lock.
		/// </summary>
		public TimeSpan GetDuration()
		{
			TimeSpan output = TimeSpan.Zero;

			lock (_updateLock.Lock)
			{
				List<Step> steps = _stepWrapper.Steps;

				if (steps == null || steps.Count == 0)
				{
					return TimeSpan.Zero;
				}

				_stepGraph = new Step[_MAX_STEPS];
				_preTemp = _startTemp;
				_stepCounter = 0;
				_realStepCounter = 0;

				BuildSteps(steps, 1, steps.Count, true);

				if (_stepGraph[0] == null)
				{
					return TimeSpan.Zero;
				}

				for (int i = 0; i < _stepCounter; i++)
				{
					TimeSpan duration = _stepGraph[i].GetDuration();
					output += duration;
				}
			}

			return output;
		}

		#region private fields

		private double _preTemp;
		private int _stepCounter, _realStepCounter;
		private Steps.IStep[] _stepGraph;

		#endregion

		/// <summary>
		/// A null step list leaves all series untouched; an empty one clears and notifies them.
		/// </summary>
		internal void UpdateCharts()
		{
			lock (_updateLock.Lock)
			{
				List<Step> steps = _stepWrapper.Steps;

				if (steps == null)
				{
					return;
				}

				if (steps.Count == 0)
				{
					pointsVirtual.Clear();
					pointsReal.Clear();
					pointsOvershootReal.Clear();
					pointsLid.Clear();

					pointsVirtual.Notify();
					pointsReal.Notify();
					pointsOvershootReal.Notify();
					pointsLid.Notify();
					return;
				}

				// Build step graph
				_stepGraph = new Step[_MAX_STEPS];
				_preTemp = _startTemp;
				_stepCounter = 0;
				_realStepCounter = 0;
				BuildSteps(steps, 1, steps.Count, true);

				// Init chart points
				pointsVirtual.Clear();
				// One starting point plus a plateau start and end per graph entry; 7 entries give
				// 15.
				pointsVirtual.Capacity = 2 * _stepCounter + 1;
				pointsVirtual.Add(new ChartPoint { Xvalue = 0, Yvalue = _startTemp });

				pointsReal.Clear();
				// Sized from the summed StepCount: two points per counted step plus the start.
				pointsReal.Capacity = 2 * _realStepCounter + 1;
				pointsReal.Add(new ChartPoint { Xvalue = 0, Yvalue = _startTemp });

				pointsOvershootReal.Clear();
				pointsOvershootReal.Capacity = 2 * _realStepCounter + 1;
				pointsOvershootReal.Add(new ChartPoint { Xvalue = 0, Yvalue = _startTemp });

				pointsLid.Clear();
				pointsLid.Capacity = 2 * _realStepCounter + 1;
				pointsLid.Add(new ChartPoint { Xvalue = 0, Yvalue = _startLidTemp });

				// Shapes are fetched once per listed step and reused for every repetition in the
				// graph; a step equal to one already added makes Add throw.
				Dictionary<Steps.IStep, IEnumerable<Shape>> stepShapes = new Dictionary<Steps.IStep, IEnumerable<Shape>>();

				foreach (var step in steps)
				{
					stepShapes.Add(step, step.GetStepShape());
				}

				Dictionary<Steps.IStep, IEnumerable<Shape>> osStepShapes = new Dictionary<Steps.IStep, IEnumerable<Shape>>();

				foreach (var step in steps)
				{
					if (step is VStep vStep)
					{
						osStepShapes.Add(step, vStep.GetStepShape());
					}
				}

				double startTime = 0;

				/*+------------+--------+--------+*/
				/*|            |        |        |*/
				/*| rate = s/t |        |        |*/
				/*|            |        |        |*/
				/*+------------+        |        |*/
				/*             |        |        |*/
				/*             |        |        |*/
				/* 3000 720s   | 1s 5s  |  90s   |*/
				/*             |        |        |*/
				/*   100s 20s  |  3000  | 5s 1s  |*/
				/*             +--------+--------+*/
				/*  totalStepT |plateau |totalStepT*/

				double totalThermocyclerTime = 0;
				// Seconds on the time axis for the overshoot and lid series.
				double totalOvershootLidTime = 0;

				// Each series keeps its own time offset: startTime for virtual,
				// totalThermocyclerTime for real, totalOvershootLidTime for overshoot and lid.
				for (int i = 0; i < _stepCounter; i++)
				{
					Steps.IStep step = _stepGraph[i];
					Shape[] shapes = stepShapes[step].ToArray();

					// The virtual series uses only the first shape: a plateau from plateauX to
					// plateauX + totalPlateauD past startTime. Example: startTime 0, plateauX 20,
					// totalPlateauD 90 and totalStepD 110 give points at 20 and 110, the slope
					// annotation at 10, and the next step starting at 110. Labels and annotations
					// are left null above 500 real steps.
					pointsVirtual.Add(new ChartPoint
					{
						Xvalue = shapes[0].ShapeTuple.plateauX + startTime,
						Yvalue = shapes[0].ShapeTuple.plateauT,
						Label = _realStepCounter <= 500
							? _stepGraph[i].GetStepNumber().ToString()
							: null,
						AnnotationPosX = _realStepCounter <= 500
							? (shapes[0].ShapeTuple.plateauX / 2 + startTime).ToString()
							: null,
						AnnotationPosY = _realStepCounter <= 500 ? "20" : null,
						AnnotationValue = _realStepCounter <= 500 ? shapes[0].ShapeTuple.slope.ToString() : null,
						Tag = _stepGraph[i].Tag
					});
					pointsVirtual.Add(new ChartPoint
					{
						Xvalue = shapes[0].ShapeTuple.plateauX + startTime +
						         shapes[0].ShapeTuple.totalPlateauD,
						Yvalue = shapes[0].ShapeTuple.plateauT,
						Tag = _stepGraph[i].Tag
					});
					startTime += shapes[0].ShapeTuple.totalStepD;

					var stepShapeTuples = step is VStep ? osStepShapes[step] : stepShapes[step];

					// Two points per shape, plateau start and end, with the offset advancing by
					// each shape's totalStepD.
					for (int j = 0; j < stepShapeTuples.Count(); j++)
					{
						Shape shape = stepShapeTuples.ElementAt(j);
						Shape.Tuple shapeTup = shape.ShapeTuple;

						ChartPoint chartPoint = new ChartPoint
						{
							Xvalue = shapeTup.plateauX + totalThermocyclerTime,
							Yvalue = shapeTup.plateauT,
							Label = _realStepCounter <= 500
								? shapeTup.slope + "\n" + shapeTup.totalStepD + "s"
								: null
						};

						pointsReal.Add(chartPoint);

						pointsReal.Add(new ChartPoint { Xvalue = chartPoint.Xvalue + shapeTup.totalPlateauD, Yvalue = chartPoint.Yvalue });

						totalThermocyclerTime += shapeTup.totalStepD;
					}

					var shapeTuples = step is VStep ? osStepShapes[step] : stepShapes[step];

					for (int j = 0; j < shapeTuples.Count(); j++)
					{
						Shape shape = shapeTuples.ElementAt(j);
						Shape.Tuple shapeTup = shape.ShapeTuple;

						ChartPoint chartPoint = new ChartPoint
						{
							Xvalue = shapeTup.plateauX + totalOvershootLidTime,
							Yvalue = shapeTup.plateauT
						};

						// Five points per shape: plateau start, a rise by osPlateauT after
						// osPlateauX1, a hold for osPlateauD, the return after osPlateauX2, then
						// the plateau end at totalPlateauD.
						pointsOvershootReal.Add(chartPoint);
						pointsOvershootReal.Add(new ChartPoint
						{
							Xvalue = chartPoint.Xvalue + shapeTup.osPlateauX1,
							Yvalue = chartPoint.Yvalue + shapeTup.osPlateauT
						});

						pointsOvershootReal.Add(new ChartPoint
						{
							Xvalue = chartPoint.Xvalue + shapeTup.osPlateauX1 + shapeTup.osPlateauD,
							Yvalue = chartPoint.Yvalue + shapeTup.osPlateauT
						});

						pointsOvershootReal.Add(new ChartPoint
						{
							Xvalue = chartPoint.Xvalue + shapeTup.osPlateauX1 + shapeTup.osPlateauD + shapeTup.osPlateauX2,
							Yvalue = chartPoint.Yvalue
						});

						pointsOvershootReal.Add(new ChartPoint
						{
							Xvalue = chartPoint.Xvalue + shapeTup.totalPlateauD,
							Yvalue = chartPoint.Yvalue
						});
						totalOvershootLidTime += shapeTup.totalStepD;
					}

					// The shape loop has already advanced the total by the step's duration, so the
					// lid segment spans the step that ends there.
					pointsLid.Add(new ChartPoint { Xvalue = totalOvershootLidTime - _stepGraph[i].GetDuration().TotalSeconds, Yvalue = _stepGraph[i].LidTemp });
					pointsLid.Add(new ChartPoint
					{
						Xvalue = totalOvershootLidTime,
						Yvalue = _stepGraph[i].LidTemp
					});
				}

				// Notified only after every point is added, so listeners see each series once,
				// complete.
				pointsVirtual.Notify();
				pointsReal.Notify();
				pointsOvershootReal.Notify();
				pointsLid.Notify();
			}
		}

		#region static methods

		/// <summary>
		/// Walks the same expansion as BuildSteps without instance fields, throwing
		/// InvalidOperationException on the same two conditions, where the instance version throws
		/// StepGraphMaxStepsException for the limit. The stack delays each replayed range until the
		/// current range ends, so entries land in a different order than in BuildSteps, though the
		/// counts match.
		/// </summary>
		internal static TimeSpan GetDuration(List<Steps.IStep> steps, int maxSteps)
		{
			int stepCounter = 0, realStepCounter = 0;
			Steps.IStep[] stepGraph = new Steps.IStep[maxSteps];
			Stack<Bounds> stack = new Stack<Bounds>();
			stack.Push(new Bounds(start: 1, stop: steps.Count, root: true));

			while (stack.Count != 0)
			{
				Bounds bounds = stack.Pop();

				for (int i = bounds.start; i <= bounds.stop; i++)
				{
					stepCounter++;
					realStepCounter += steps[i - 1].StepCount();

					if (realStepCounter > maxSteps)
					{
						stepGraph = null;
						throw new InvalidOperationException("Method step count greater than " + maxSteps + ".");
					}

					stepGraph[stepCounter - 1] = steps[i - 1];
					int goTo = steps[i - 1].GetLoopingStepNumber();

					if (goTo > i)
					{
						stepGraph = null;
						throw new InvalidOperationException("GoTo jump forward.");
					}

					if (!bounds.root && i == bounds.stop)
						continue;

					if (goTo != 0)
					{
						for (int loopCounter = 0; loopCounter < steps[i - 1].LoopNumber; loopCounter++)
						{
							// One push per repetition; each popped range is handled like a nested
							// BuildSteps call.
							stack.Push(new Bounds(start: goTo, stop: i, root: false));
						}
					}
				}
			}

			return TimeSpan.Zero;
		}

		#endregion
	}
}
