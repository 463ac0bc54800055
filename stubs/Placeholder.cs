// Stand-in placeholder.
