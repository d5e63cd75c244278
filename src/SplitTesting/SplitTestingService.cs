/*
 * Assigns each registered split test to one of its groups and keeps that choice in storage under
 * the test's StorageKey. Test types are registered with AddSplitTest, which checks their nested
 * Groups class, before a single Initialize call. That call creates the instances, validates them,
 * fetches server distributions for all identifiers in one request and resolves each test's group.
 * Resolution prefers a server-forced variant, then a stored group name, then a new weighted roll,
 * or a read through _regedit for one experiment. GetSplitTest and WasAdded throw until Initialize
 * has completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Common.Tools;
using SplitTesting.Extensions;
using Toggling.Experiments;

namespace SplitTesting
{
    public class SplitTestingService : ISplitTestingService
    {
        /// <summary>
        /// Set only by the four-argument constructor and read only when picking the
        /// RemoveAssociations group, so it stays null when the three-argument constructor is used.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(Tests.RemoveAssociationsSplitTest))]
        readonly IRegedit _regedit;

        readonly IVariantStorage _storage;
        readonly IRemoteExperimentsProvider<IExperimentVariantsData> _distributionService;
        readonly IRandom _random;
        /// <summary>
        /// Types registered before Initialize; instances are made from them only inside Initialize.
        /// </summary>
        readonly List<Type> _splitTestTypes = new List<Type>();
        /// <summary>
        /// Instances in registration order; a type added twice yields two instances, and
        /// GetSplitTest returns the first.
        /// </summary>
        readonly List<ISplitTest> _splitTests = new List<ISplitTest>();
        /// <summary>
        /// Becomes true only at the end of a successful Initialize.
        /// </summary>
        bool _isInitialized;

        public SplitTestingService(IVariantStorage storage, IRemoteExperimentsProvider<IExperimentVariantsData> distributionService, IRandom random)
        {
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));
            _distributionService = distributionService ?? throw new ArgumentNullException(nameof(distributionService));
            _random = random ?? throw new ArgumentNullException(nameof(random));
        }

        /// <summary>
        /// Chains to the main constructor for the null checks, then keeps the extra dependency.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(Tests.RemoveAssociationsSplitTest))]
        public SplitTestingService(IVariantStorage storage, IRemoteExperimentsProvider<IExperimentVariantsData> distributionService, IRandom random, IRegedit regedit) : this(storage, distributionService, random)
        {
            _regedit = regedit;
        }

        /// <summary>
        /// Raised after Init when the group came from the roll branch rather than from a forced
        /// variant or a usable stored name.
        /// </summary>
        public event Action<ISplitTest> SplitTestRolledFirstTime;
        /// <summary>
        /// Raised when a server-forced variant decided the group.
        /// </summary>
        public event Action<ISplitTest> SplitTestFinished;
        /// <summary>
        /// Raised for every test, after its group has been saved.
        /// </summary>
        public event Action<ISplitTest> SplitTestInitialized;

        /// <summary>
        /// Must run before Initialize; the Groups declaration is checked now, so a malformed test
        /// type fails at registration rather than at startup.
        /// </summary>
        public void AddSplitTest<T>() where T : class, ISplitTest, new()
        {
            if (_isInitialized) throw new InvalidOperationException("Tests should be added before initialization");

            CheckIfGroupsDeclaredForType(typeof(T));

            _splitTestTypes.Add(typeof(T));
        }

        /// <summary>
        /// Requires a public nested type named Groups whose public static fields each hold a
        /// SplitTestGroup named exactly like the field, e.g. field Enabled must hold new
        /// SplitTestGroup("Enabled"); a null field fails the type check.
        /// </summary>
        void CheckIfGroupsDeclaredForType(Type testType)
        {
            var groupsType = testType.GetNestedType("Groups");
            if (groupsType == null) throw new Exception($"Test {testType.Name} doesn't contain Groups nested type");

            var declaredGroups = groupsType.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var declaredGroup in declaredGroups)
            {
                if (!(declaredGroup.GetValue(null) is SplitTestGroup)) throw new Exception($"{testType.Name} Groups field {declaredGroup.Name} is not {nameof(SplitTestGroup)}");
                if (declaredGroup.Name != ((SplitTestGroup)declaredGroup.GetValue(null)).GroupName) throw new Exception($"{testType.Name} Groups field's name {declaredGroup.Name} is not equal to GroupName property of {nameof(SplitTestGroup)} class");
            }
        }

        /// <summary>
        /// Throws before Initialize, and ArgumentException when no instance of T or a subclass of
        /// it was registered.
        /// </summary>
        public T GetSplitTest<T>() where T : class, ISplitTest, new()
        {
            EnsureInitialized();

            var result = _splitTests.OfType<T>().FirstOrDefault();

            if (result == null)
            {
                throw new ArgumentException($"Tests is not contains {typeof(T)}!");
            }

            return result;
        }

        /// <summary>
        /// Also requires Initialize to have run, even though it only asks whether the type was
        /// registered.
        /// </summary>
        public bool WasAdded<T>() where T : class, ISplitTest, new()
        {
            EnsureInitialized();

            return _splitTests.OfType<T>().Any();
        }

        /// <summary>
        /// This method prepares experiments to distribution
        /// Load distribution from server
        /// Rolls dice for each experiment
        /// Store results to storage
        /// </summary>
        public void Initialize()
        {
            // A second call throws, so tests are created and assigned only once per service
            // instance.
            if (_isInitialized) throw new InvalidOperationException("Already initialized");

            // Initializing path: create tests, run tests, store result

            foreach (var type in _splitTestTypes)
            {
                // The new() constraint on AddSplitTest guarantees the parameterless constructor
                // used here.
                var test = (ISplitTest)Activator.CreateInstance(type);
                CheckIfAllDeclaredGroupsExistInTestGroupsProperty(test);
                CheckIfIdentifiersContainOnlyProperChars(test);
                _splitTests.Add(test);
            }

            // One request covers every identifier; ToArray enumerates the result once so each
            // test's lookups reuse the same array.
            var distributions = _distributionService.GetDistributions(_splitTests.Select(t => t.Identifier).ToArray()).ToArray();

            foreach (var test in _splitTests)
            {
                InitializeSplitTest(distributions, test);
            }

            // Set last, so if any check or test initialization throws, lookups keep throwing.
            _isInitialized = true;
        }

        void EnsureInitialized()
        {
            if (!_isInitialized) throw new InvalidOperationException("SplitTestingService is not initialized");
        }

        /// <summary>
        /// Checks the identifier, storage key and payment identifier in that order and throws on
        /// the first one holding a character outside the allowed set.
        /// </summary>
        void CheckIfIdentifiersContainOnlyProperChars(ISplitTest test)
        {
            if (!test.Identifier.ContainsOnlyAllowedCharacters()) ThrowBadCharacters(nameof(test.Identifier), test.Identifier);

            if (!test.StorageKey.ContainsOnlyAllowedCharacters()) ThrowBadCharacters(nameof(test.StorageKey), test.StorageKey);

            if (!test.PaymentParametersIdentifier.ContainsOnlyAllowedCharacters()) ThrowBadCharacters(nameof(test.PaymentParametersIdentifier), test.PaymentParametersIdentifier);
        }

        static void ThrowBadCharacters(string propertyName, string value) => throw new Exception($"Test {propertyName} {value} contains bad characters, book a discussion please");

        /// <summary>
        /// Every public static field of Groups must appear in TestGroups. Contains compares by
        /// reference, so an entry built with a fresh new SplitTestGroup("Enabled") instead of the
        /// field fails. Extra entries in TestGroups that are not declared are allowed.
        /// </summary>
        void CheckIfAllDeclaredGroupsExistInTestGroupsProperty(ISplitTest splitTest)
        {
            var declaredGroups = splitTest.GetType().GetNestedType("Groups").GetFields(BindingFlags.Public | BindingFlags.Static);
            if (!declaredGroups.All(info => splitTest.TestGroups.Contains(info.GetValue(null))))
                throw new Exception($"{splitTest.GetType().Name} TestGroups doesn't contain all declared groups");
        }

        /// <summary>
        /// The forced branch wins over storage, so a server can move users who already have a
        /// stored group. A stored name is used only if it still matches a declared GroupName;
        /// otherwise the test is rolled again.
        /// </summary>
        void InitializeSplitTest(IExperimentDistributionData<IExperimentVariantsData>[] distributions, ISplitTest splitTest)
        {
            SplitTestGroup currentGroup;
            var wasForced = false;
            var wasRolled = false;

            if (TryGetForcedGroup(splitTest, distributions, out var forcedGroup))
            {
                currentGroup = forcedGroup;
                wasForced = true;
            }
            else if (_storage.ValueExists(splitTest.StorageKey) && splitTest.TestGroups.FirstOrDefault(x => x.GroupName == _storage.Load(splitTest.StorageKey)) is SplitTestGroup storedGroup) // Simple read from storage and initialize
                currentGroup = storedGroup;
            else // Storage doesn't contain record about test, or holds a group the test no longer declares - initialize , roll the dice and save. May be its a new test for old users
            {
                // This one test takes its group from _regedit instead of from weights, but it is
                // still treated as rolled below.
                if (splitTest is Tests.RemoveAssociationsSplitTest)
                {
                    currentGroup = ReadGroupForRemoveAssociationsExperiment();
                }
                else
                {
                    // Only server variants whose names match declared groups get weights. If none
                    // match, or for DynamicPrice when they sum to zero, the default weights are
                    // used instead, e.g. Enabled and Disabled without IDefaultDistribution get 1
                    // and 1, an even split.
                    var distribution = GetDistributionFor(splitTest, distributions);
                    //in case when dynamic price experiment is beginning to work
                    if (!distribution.Any() || splitTest is Tests.DynamicPriceSplitTest && distribution.Values.Sum() == 0)
                        distribution = GetDefaultDistribution(splitTest);
                    // The croupier receives the weights and _random and picks from the full
                    // TestGroups list.
                    currentGroup = GetRandomGroup(splitTest, new EngagedCroupier<SplitTestGroup>(distribution, _random));
                }
                // Set for both branches above, so SplitTestRolledFirstTime also fires for
                // RemoveAssociations.
                wasRolled = true;
            }
            //it's impossible
            if (!splitTest.TestGroups.Contains(currentGroup)) throw new Exception($"Attempt to initialize test {splitTest.GetType().Name} with group {currentGroup.GroupName} which doesn't exist in TestGroups array");

            // Init runs before any event so that handlers can read CurrentGroup.
            splitTest.Init(currentGroup);

            if (wasRolled)
                SplitTestRolledFirstTime?.Invoke(splitTest);

            if (wasForced)
                SplitTestFinished?.Invoke(splitTest);

            // Saved on every run, forced groups included, so a forced group also becomes the
            // stored group for later runs.
            _storage.Save(splitTest.StorageKey, splitTest.CurrentGroup.GroupName);

            SplitTestInitialized?.Invoke(splitTest);
        }

        /// <summary>
        /// Only an exact, case-sensitive match of the Enabled group name gives Enabled; any other
        /// value gives Disabled. The session is disposed when the using block ends.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(Tests.RemoveAssociationsSplitTest))]
        SplitTestGroup ReadGroupForRemoveAssociationsExperiment()
        {
            using (var session = _regedit.OpenReadonlySession())
            {
                var value = session.GetValue("RemoveAssociations", "Disabled");
                return value == Tests.RemoveAssociationsSplitTest.Groups.Enabled.GroupName ? Tests.RemoveAssociationsSplitTest.Groups.Enabled : Tests.RemoveAssociationsSplitTest.Groups.Disabled;
            }
        }

        /// <summary>
        /// Tests implementing IDefaultDistribution supply their own weights; every other test gives
        /// each declared group weight 1, and ToDictionary throws if TestGroups repeats an instance.
        /// </summary>
        static IDictionary<SplitTestGroup, int> GetDefaultDistribution(ISplitTest splitTest)
        {
            if (splitTest is IDefaultDistribution testWithDefault)
            {
                return testWithDefault.DefaultDistribution;
            }
            return splitTest.TestGroups.ToDictionary(group => group, group => 1);
        }

        /// <summary>
        /// Finds the server entry whose Name equals Identifier exactly. The forced name counts only
        /// if it is non-blank and equals a declared GroupName; e.g. "VariantC" on DynamicPrice
        /// yields Groups.VariantC, while an unknown name returns false and the test falls through
        /// to storage.
        /// </summary>
        bool TryGetForcedGroup(ISplitTest splitTest, IEnumerable<IExperimentDistributionData<IExperimentVariantsData>> distributions, out SplitTestGroup splitTestGroup)
        {
            splitTestGroup = null;
            var distribution = distributions.FirstOrDefault(x => x.Name == splitTest.Identifier);
            if (!string.IsNullOrWhiteSpace(distribution?.ForcedVariantName) && splitTest.TestGroups.Any(x => x.GroupName == distribution?.ForcedVariantName))
            {
                splitTestGroup = splitTest.TestGroups.First(x => x.GroupName == distribution?.ForcedVariantName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes distribution for specific split test and constructs <see cref="Dictionary{T1,T2}"/> with < SplitTestGroup, Weight>
        /// </summary>
        /// <param name="splitTest">Interface <see cref="ISplitTest" /></param>
        /// <param name="distributions"><see cref="IEnumerable{T}"/> of generic parameter <see cref="IExperimentDistributionData{T}"/>where
        /// T is <see cref="IExperimentVariantsData"/> are distributions.</param>
        /// <returns><see cref="IDictionary{T1,T2}"/>, where T1 is <see cref="SplitTestGroup"/> 
        /// and T2 is Weight of distribution for specific <see cref="SplitTestGroup"/></returns>
        IDictionary<SplitTestGroup,int> GetDistributionFor(ISplitTest splitTest, IEnumerable<IExperimentDistributionData<IExperimentVariantsData>> distributions)
        {
            var distribution = distributions.FirstOrDefault(x => x.Name == splitTest.Identifier);
            var resultDictionary = new Dictionary<SplitTestGroup, int>();

            if (!string.IsNullOrWhiteSpace(distribution?.ForcedVariantName) && splitTest.TestGroups.Any(x => x.GroupName == distribution?.ForcedVariantName))
            {
                var group = splitTest.TestGroups.First(x => x.GroupName == distribution?.ForcedVariantName);
                // A forced variant receives the whole weight on its own.
                resultDictionary.Add(group, 100);
            }
            else
            {
                // A missing entry or missing variants leave the dictionary empty, which triggers
                // the default weights. Undeclared names are dropped, e.g. Enabled 30, Disabled 70
                // and Old 10 yield Enabled 30 and Disabled 70. A repeated name throws from Add.
                if (distribution?.VariantModels != null)
                {
                    foreach (var variantModel in distribution.VariantModels)
                    {
                        if (splitTest.TestGroups.Any(x => x.GroupName == variantModel.Name))
                        {
                            resultDictionary.Add(splitTest.TestGroups.First(x => x.GroupName == variantModel.Name), variantModel.Weight);
                        }
                    }
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Passes every declared group, including those without a weight entry.
        /// </summary>
        SplitTestGroup GetRandomGroup(ISplitTest splitTest, ICroupier<SplitTestGroup> croupier) => croupier.RollTheDice(splitTest.TestGroups.ToList());
    }
}
