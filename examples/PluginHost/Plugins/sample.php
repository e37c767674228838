<?php
// Sample PHP plug-in: $vars holds the variables chosen on the panel, lists as arrays.
$vars['title'] = strtoupper($vars['title']) . ' from PHP';
$vars['count'] = $vars['count'] + 1;
$vars['tags'][] = 'php';
$vars['source'] = 'changed';
