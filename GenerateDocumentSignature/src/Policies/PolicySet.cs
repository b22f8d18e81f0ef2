/*
 * Keeps an in-memory list of Policy objects, numbers them as they are added and tracks the current
 * one, while persistence goes through virtual hooks (load, save, SavePolicy, saveCurrentPolicyId)
 * that are empty here. The constructor calls load, AddPolicy calls save, and checkPolicyChanged
 * asks the user before calling SavePolicy. The set is its own enumerator, so every foreach over it
 * shares one position field.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using UtilsLibrary;

namespace GenerateDocumentSignature.Policies
{
    public class PolicySet : IEnumerable, IEnumerator
    {

        #region member vars
        protected int currentPolicy = 0;
        protected ArrayList policies = new ArrayList();
        /// <summary>
        /// Next ID that AddPolicy hands out; starting at 1, the first two policies added get IDs 1
        /// and 2.
        /// </summary>
        protected int nextId = 1;
        #endregion
        #region constructors/destructors
        /// <summary>
        /// load is virtual, so an override runs here before any derived constructor body has set
        /// its own fields.
        /// </summary>
        public PolicySet()
        {
            load();
        }
        #endregion

        /// <summary>
        /// Returns false only when a save throws and the user then declines to continue, in which
        /// case Changed is set back; an unchanged policy, a declined save or a successful one
        /// return true. With promptUser false it saves without asking and without the success
        /// message, but errors are still shown.
        /// </summary>
        public bool checkPolicyChanged(Policy p, bool promptUser)
        {
            if (p.Changed)
            {
                // Changed is cleared before saving, so a declined save, or a failed one that the
                // user continues past, does not prompt again on the next call.
                p.Changed = false;
                bool doSave = true;
                if (promptUser)
                    doSave = UtilsLibrary.GUI.ResultForm.ShowDialog(UtilsLibrary.GUI.ResultFormType.YesNo, "Save Policy?", "The current policy has been changed.  Do you wish to save these settings?", false, true, GenerateDocumentSignature.Properties.Settings.Default.PanelColour);
                if (doSave)
                {
                    try
                    {
                        SavePolicy(p);
                        if (promptUser)
                            UtilsLibrary.GUI.ResultForm.ShowDialog(UtilsLibrary.GUI.ResultFormType.OK, "Policy Saved", "The policy has been saved succesfully.", true, false, GenerateDocumentSignature.Properties.Settings.Default.PanelColour);
                    }
                    catch (Exception ex)
                    {
                        UtilsLibrary.GUI.ResultForm.ShowDialog(UtilsLibrary.GUI.ResultFormType.Error, "Error Saving", "There was an error while saving the policy.  " + ex.Message, true, false);
                        bool ok = UtilsLibrary.GUI.ResultForm.ShowDialog(UtilsLibrary.GUI.ResultFormType.YesNo, "Error Saving", "The current policy has not been saved.  Do you wish to continue anyway?", false, true, GenerateDocumentSignature.Properties.Settings.Default.PanelColour);
                        if (!ok)
                        {
                            p.Changed = true;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public void AddPolicy(Policy p)
        {
            p.ID = nextId;
            nextId++;
            policies.Add(p);
            save();
        }
        public virtual void DeletePolicy(Policy p)
        {
        }

        /// <summary>
        /// When no policy has this ID, null is passed on to the Policy overload.
        /// </summary>
        public virtual void DeletePolicy(int ID)
        {
            Policy p = GetPolicyByID(ID);
            DeletePolicy(p);
        }

        public virtual void DeletePolicy(string name)
        {
            Policy p = GetPolicyByName(name);
            DeletePolicy(p);
        }

        public int CurrentPolicyId
        {
            // The value is stored and passed to saveCurrentPolicyId without checking that a policy
            // has that ID; CurrentPolicy falls back when none does.
            set
            {
                currentPolicy = value;
                saveCurrentPolicyId(currentPolicy);
            }
        }

        public Policy CurrentPolicy
        {
            get
            {
                Policy p = null;
                // The loop does not stop at a match, so with duplicate IDs the last one wins.
                foreach (Policy pol in policies)
                {
                    if (currentPolicy == pol.ID)
                        p = pol;
                }
                // With no match the first policy is returned; an empty list makes this index throw
                // ArgumentOutOfRangeException.
                if (p == null)
                    p = (Policy)policies[0];
                return p;
            }
        }
        protected virtual void saveCurrentPolicyId(int id)
        {

        }
        /// <summary>
        /// Null means no policy has this ID.
        /// </summary>
        public Policy GetPolicyByID(int id)
        {
            foreach (Policy pol in policies)
                if (pol.ID == id)
                    return pol;
            return null;
        }

        public Policy GetPolicyByName(string name)
        {
            foreach (Policy pol in policies)
                if (pol.Name.ToUpper().CompareTo(name.ToUpper()) == 0)
                    return pol;
            return null;
        }

        public virtual void save()
        {
        }

        public virtual void SavePolicy(Policy p)
        {
        }

        public virtual void load()
        {
        }

        public virtual int Count
        {
            get
            {
                return policies.Count;
            }
        }

        /// <summary>
        /// Resetting here makes each foreach start at the first policy, but it also restarts any
        /// other loop still running over the same set.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            Reset();
            return this;
        }
        private int enumeratorPosition = -1;
        public bool MoveNext()
        {
            enumeratorPosition++;
            if (enumeratorPosition < policies.Count)
                return true;
            return false;
        }

        public void Reset()
        {
            enumeratorPosition = -1;
        }

        public object Current
        {
            get
            {
                // Read before the first MoveNext, the position is -1 and this index throws.
                return policies[enumeratorPosition];
            }
        }
    }
}
